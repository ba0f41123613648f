// Stand-in for the phone platform's renderers of 005's Camera and MediaPlayer (they are not in
// this code): a capture writes a blank picture file; the player plays any source as two seconds
// on a simple clock.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Pelranix.Components.Extensions.CustomRenderers;
using Xamarin.Forms;

/// <summary>
/// Turns each capture request into a blank picture file reported through OnPictureTaken, then tells
/// the camera its renderer is connected.
/// </summary>
static class CameraRenderer
{
    public static void Connect(Camera camera)
    {
        camera.InternalCapturePhoto += (s, e) =>
        {
            // Falls back to the temp folder when OutputPath is null.
            string folder = camera.OutputPath ?? Path.GetTempPath();
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, $"IMG_{DateTime.Now:yyyyMMdd_HHmmssfff}.pgm");
            // A white picture of 320 x 240 (portable grey map).
            File.WriteAllBytes(file, Encoding.ASCII.GetBytes("P5\n320 240\n255\n").Concat(Enumerable.Repeat((byte)255, 320 * 240)).ToArray());
            camera.OnPictureTaken(file);
        };
        camera.OnRendererConnected();
    }
}

/// <summary>
/// Keeps play time on the clock: m_Position is where play last stopped, and m_Since is when play
/// began, null while paused.
/// </summary>
sealed class PlayerRenderer
{
    private static readonly TimeSpan s_Length = TimeSpan.FromSeconds(2);
    private readonly MediaPlayer m_Player;
    private TimeSpan m_Position;
    private DateTime? m_Since;

    private PlayerRenderer(MediaPlayer player) { m_Player = player; }

    /// <summary>
    /// Playing adds the time since m_Since, capped at the length: from 0.5 s, 0.8 s of play gives
    /// 1.3 s, and 3 s gives 2 s.
    /// </summary>
    private TimeSpan Position => m_Since == null ? m_Position : TimeSpan.FromTicks(Math.Min(s_Length.Ticks, (m_Position + (DateTime.Now - m_Since.Value)).Ticks));

    public static void Connect(MediaPlayer player)
    {
        var r = new PlayerRenderer(player);
        player.InternalOpenVideoPath = r.Open;
        player.InternalOpenVideoUrl = r.Open;
        player.InternalStart = r.Start;
        player.InternalPause = r.Pause;
        player.InternalResume = r.Start;
        // Stop pauses and rewinds; seeking while playing restarts the clock from the new position,
        // while paused only the position changes.
        player.InternalStop = () => { r.Pause(); r.m_Position = TimeSpan.Zero; };
        player.InternalSeekTo = p => { r.m_Position = p; if (r.m_Since != null) r.m_Since = DateTime.Now; };
        player.InternalGetCurrentPostion = () => r.Position;
        player.InternalDispose = r.Pause;
        player.InternalFromRenderer_SetIsRendererInitialized();
    }

    private void Open(string source)
    {
        Console.WriteLine("[player] open " + source);
        // Opening clears the clock and rewinds before setting the two-second Duration and raising
        // OnPrepared.
        m_Since = null;
        m_Position = TimeSpan.Zero;
        m_Player.Duration = s_Length;
        m_Player.OnPrepared();
    }

    private void Start()
    {
        // Start while already playing is ignored.
        if (m_Since != null) return;
        Console.WriteLine($"[player] play from {Position.TotalSeconds:0.0} s");
        m_Since = DateTime.Now;
        // Every 50 ms: polling stops once paused; at the end it pauses, so Position stays at two
        // seconds, and raises OnCompletion.
        Device.StartTimer(TimeSpan.FromMilliseconds(50), () =>
        {
            if (m_Since == null) return false;
            if (Position < s_Length) return true;
            Pause();
            m_Player.OnCompletion();
            return false;
        });
    }

    private void Pause()
    {
        // Position is stored before m_Since is cleared, because it is computed from m_Since.
        m_Position = Position;
        m_Since = null;
    }
}
