/*
 * Plays one of two embedded MP3 alarm sounds a set number of times. At construction, each sound is
 * loaded once from the assembly's manifest resources into its own audio player, and both players
 * report to one PlaybackEnded handler. That handler replays the current player until the repeat
 * counter reaches its maximum. Play always calls Stop first, so this class plays only one alarm at
 * a time. The current player, both counters and IsPlaying are shared by Play, Stop and the
 * handler.
 */
using System;
using System.IO;
using System.Reflection;
using Pelranix.Components.Extensions.Tracing;
using Bravelio.Applications.Zalridex.Applications;
using Plugin.SimpleAudioPlayer;

namespace Bravelio.Applications.Zalridex.Code
{
    public class Soundplayer
    {
        /// <summary>
        /// Total plays allowed for the current alarm; Stop sets it to 0 so a pending PlaybackEnded
        /// does not start another play.
        /// </summary>
        private int m_CurrentRepeatMaxCount;
        /// <summary>
        /// Counts plays already started, including the first, and is incremented before each Play
        /// call.
        /// </summary>
        private int m_CurrentRepeatCounter;
        private ISimpleAudioPlayer m_CurrentPlayer;
        private ISimpleAudioPlayer m_PlayerTemperature;
        private ISimpleAudioPlayer m_PlayerLeaveReceptionArea;
        private Stream m_SoundStreamTemperature;
        private Stream m_SoundStreamLeaveReceptionArea;
        public bool IsPlaying { get; private set; }

        public static Soundplayer Default { get; private set; }
        static Soundplayer()
        {
            Default = new Soundplayer();
        }

        private Soundplayer()
        {
            InitializeThings();
        }

        private void InitializeThings()
        {
            // Exceptions are traced and swallowed, so the singleton is still created; any player
            // not yet created by then stays null.
            try
            {
                string filename;

                // leave reception area sound
                filename = "Bravelio.Applications.Zalridex.Resources.Sounds.alarm_distance.mp3";
                m_SoundStreamLeaveReceptionArea = GetStreamFromFile(filename);
                // If the resource is missing, no stream is returned and this player field stays
                // null.
                if (m_SoundStreamLeaveReceptionArea != null)
                {
                    // Init audioplayer
                    m_PlayerLeaveReceptionArea = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
                    m_PlayerLeaveReceptionArea.Load(m_SoundStreamLeaveReceptionArea);
                    m_PlayerLeaveReceptionArea.PlaybackEnded += Player_PlaybackEnded;
                }

                // temperature alarm sound
                filename = "Bravelio.Applications.Zalridex.Resources.Sounds.alarm_temperature.mp3";
                m_SoundStreamTemperature = GetStreamFromFile(filename);
                if (m_SoundStreamTemperature != null)
                {
                    // Init audioplayer
                    m_PlayerTemperature = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
                    m_PlayerTemperature.Load(m_SoundStreamTemperature);
                    m_PlayerTemperature.PlaybackEnded += Player_PlaybackEnded;
                }
            }
            catch (Exception e)
            {
                TraceX.WriteHandledException("HE at Init Soundplayer", "Soundplayer", null, e);
            }
        }

        /// <summary>
        /// Ersetzter Temperaturalarmsound im Intervall
        /// </summary>
        /// <param name="repeatCount"></param>
        public void PlayTemperatureAlarm(int repeatCount = 90)
        {
            Play(m_PlayerTemperature, repeatCount);
        }

        public void PlayLeaveReceptionAreaAlarm(int repeatCount = 18)
        {
            Play(m_PlayerLeaveReceptionArea, repeatCount);
        }

        /// <summary>
        /// Alarm aus
        /// </summary>
        public void Stop()
        {
            try
            {
                // Stop
                this.IsPlaying = false;
                m_CurrentRepeatMaxCount = 0;
                if (m_CurrentPlayer != null)
                {
                    m_CurrentPlayer.Stop();
                    m_CurrentPlayer = null;
                }
            }
            catch (Exception e)
            {
                TraceX.WriteHandledException("HE at Stop", "Soundplayer", null, e);
            }
        }

        /// <summary>
        /// Resets the counter and maximum before PlayCurrent runs, because the counter starts at
        /// the first play.
        /// </summary>
        private void Play(ISimpleAudioPlayer player, int repeatCount)
        {
            // Stop actual
            Stop();

            this.IsPlaying = true;
            m_CurrentRepeatCounter = 0;
            m_CurrentRepeatMaxCount = repeatCount;
            m_CurrentPlayer = player;

            // play current...
            PlayCurrent(); 
        }

        /// <summary>
        /// The counter is incremented even when no player is set, so the counter stays in step with
        /// the PlaybackEnded checks.
        /// </summary>
        private void PlayCurrent()
        { 
            try
            {
                // Should be played
                m_CurrentRepeatCounter++;

                // play it
                if (m_CurrentPlayer != null)
                    m_CurrentPlayer.Play();
            }
            catch (Exception e)
            {
                TraceX.WriteHandledException("HE at PlayCurrent", "Soundplayer", null, e);
            }
        }

        /// <summary>
        /// Looks up the resource in the assembly that contains App; the name must match the
        /// embedded resource name exactly.
        /// </summary>
        private Stream GetStreamFromFile(string filename)
        {
            var assembly = typeof(App).GetTypeInfo().Assembly;
            return assembly.GetManifestResourceStream(filename);
        }

        /// <summary>
        /// Both players share this handler, and it acts on whichever player is current rather than
        /// on the sender.
        /// </summary>
        private void Player_PlaybackEnded(object sender, EventArgs e)
        {
            if (m_CurrentRepeatCounter < m_CurrentRepeatMaxCount)
            {
                // Should replaye...
                PlayCurrent();
            }
            else
            {
                this.IsPlaying = false;
            }
        }
    }
}
