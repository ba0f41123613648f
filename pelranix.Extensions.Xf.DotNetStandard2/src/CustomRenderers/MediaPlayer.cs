using System;
using Pelranix.Components.Extensions;
using Pelranix.Components.Extensions.Tracing;
using Xamarin.Forms;

namespace Pelranix.Components.Extensions.CustomRenderers
{
    /// <summary>
    /// MediaPlayer for playing background sound/music.
    /// 
    /// Can be used for both Android and iOS.
    /// 
    /// Meant for background sound not video playing.
    /// </summary>
    public class MediaPlayer : View, IDisposable
    {
        #region "Delegates and enums"
        /// <summary>
        /// Renderers assign these delegates to the Internal* properties; MediaPlayer calls them
        /// directly without null checks, apart from InternalDispose.
        /// </summary>
        public delegate void DisposeDelegate();
        public delegate void OpenVideoPathDelegate(string path);
        public delegate void OpenVideoUrlDelegate(string path);
        public delegate void PauseDelegate();
        public delegate void ResumeDelegate();
        public delegate void SeekToDelegate(TimeSpan position);
        public delegate void StartDelegate();
        public delegate void StopDelegate();
        public delegate TimeSpan GetCurrentPositionDelegate();

        /// <summary>
        /// Referes to android.media.Errors
        /// </summary>
        public enum MediaError {
            /// <summary>
            /// File format not supported
            /// </summary>
            Unsupported = -1010,
            /// <summary>
            /// Bitstream not conforming to the related coding standard or file spec.
            /// </summary>
            Malformed = -1007,
            /// <summary>
            /// IO-exception such as file not found,..
            /// </summary>
            Io = -1004,
            /// <summary>
            /// Some operation took too long to continue. 
            /// </summary>
            TimedOut = -110,
            /// <summary>
            /// Unspecified media player error.
            /// </summary>
            Unknown = 1,
            /// <summary>
            /// Media server process died.
            /// </summary>
            ServerDied = 100,
            /// <summary>
            /// File or network related operation error. Fastmoov is wrongly placed.
            /// </summary>
            NotValidForProgressivePlayback = 200,
        }
        /// <summary>
        /// Refers to android.media.Errors
        /// </summary>
        public enum MediaInfo {
            /// <summary>
            /// Unspecified media player info.
            /// </summary>
            Unknown = 1,
            /// <summary>
            /// The video is too complex for the decoder: it can't decode frames fast enough. Possibly only the audio plays fine at this stage.
            /// </summary>
            VideoTrackLagging = 700,
            /// <summary>
            /// MediaPlayer is temporarily pausing playback internally in order to buffer more data.
            /// </summary>
            BufferingStart = 701,
            /// <summary>
            /// MediaPlayer is resuming playback after filling buffers.
            /// </summary>
            BufferingEnd = 702,
            /// <summary>
            /// Bad interleaving means that a media has been improperly interleaved or not interleaved at all, 
            /// e.g has all the video samples first then all the audio ones. Video is playing but a lot of disk seek may be happening.
            /// </summary>
            BadInterleaving = 800,
            /// <summary>
            /// The media cannot be seeked (e.g live stream)
            /// </summary>
            NotSeekable = 801,
            /// <summary>
            /// A new set of metadata is available.
            /// </summary>
            MetadataUpdate = 802,
            /// <summary>
            /// Subtitle track was not supported by the media framework.
            /// </summary>
            UnsupportedSubtitle = 901,
            /// <summary>
            /// Reading the subtitle track takes too long.
            /// </summary>
            SubtitleTimedOut = 902,
            /// <summary>
            /// Refers to android.media.Mediaplayer.VideoRenderingStart
            /// </summary>
            VideoRenderingStart = 3,
        }
        #endregion "Delegates and enums"

        #region "Eventargs"
        public class InfoEventArgs : EventArgs
        {
            #region "Properties"
            /// <summary>
            /// Settable so a subscriber can mark the info as handled for the renderer that raised
            /// it.
            /// </summary>
            public bool Handled { get; set; }
            public MediaPlayer Mp { get; }
            public MediaInfo What { get; }
            public int Extra { get; }
            #endregion "Properties"

            public InfoEventArgs(bool handled, MediaPlayer mp, MediaInfo what, int extra)
            {
                Handled = handled;
                Mp = mp;
                What = what;
                Extra = extra;
            }
        }

        public class ErrorEventArgs : EventArgs
        {
            #region "Properties"
            /// <summary>
            /// Settable so a subscriber can mark the error as handled for the renderer that raised
            /// it.
            /// </summary>
            public bool Handled { get; set; }
            public MediaPlayer Mp { get; }
            public MediaError What { get; }
            public int Extra { get; }
            #endregion "Properties"

            public ErrorEventArgs(bool handled, MediaPlayer mp, MediaError what, int extra)
            {
                Handled = handled;
                Mp = mp;
                What = what;
                Extra = extra;
            }
        }

        public class CurrentPositionChangedEventArgs : EventArgs
        {
            /// <summary>
            /// The position of the video/audio relative to its duration. 
            /// </summary>
            public TimeSpan CurrentPosition { get; private set; }

            public CurrentPositionChangedEventArgs(TimeSpan _CurrentPosition) { CurrentPosition = _CurrentPosition; }
        }
        #endregion "Eventargs"
        
        #region "Non-Events from Renderers"

        /// <summary>
        /// Gets refreshed when MediaPlayer has reached a new prepared state.
        /// </summary>
        public bool IsRendererInitialized { get; set; } = false;
        /// <summary>
        /// Used by renderers to tell MediaPlayer that the the element is ready to use.
        /// 
        /// Needed for early loaded views on iOS.
        /// 
        /// Not used on Android at all.
        /// </summary>
        public bool ElementIsReadyToUse { get; set; } = false;

        #region "Properties"
        #region "Properties - Duration"
        /// <summary>
        /// The casts check type only; an invalid boxed value throws InvalidCastException, but
        /// nothing else happens on change.
        /// </summary>
        private static void DurationPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is MediaPlayer)
            {
                _ = (TimeSpan)newValue;
                _ = (TimeSpan)oldValue;
            }
        }

        /// <summary>
        /// Identifes the MediaPlayer.
        ///
        /// Length of video.
        /// </summary>
        public static readonly BindableProperty DurationProperty = BindableProperty.Create("Duration", typeof(TimeSpan), typeof(MediaPlayer), default(TimeSpan), BindingMode.TwoWay, propertyChanged: DurationPropertyChanged);

        /// <summary>
        /// Gets or sets the duration of the item.
        /// </summary>
        public TimeSpan Duration
        {
            get { return (TimeSpan)GetValue(DurationProperty); }
            set { SetValue(DurationProperty, value); }
        }
        #endregion "Properties - Duration"

        #region "Properties - CurrentPosition"
        /// <summary>
        /// Only validates types; position updates are published through CurrentPositionChanged, not
        /// from here.
        /// </summary>
        private static void CurrentPositionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is MediaPlayer)
            {
                _ = (TimeSpan)newValue;
                _ = (TimeSpan)oldValue;
            }
        }

        /// <summary>
        /// Identifies the MediaPlayer.
        /// 
        /// The current position (the position of the video relative to the beginning).
        /// </summary>
        public static readonly BindableProperty CurrentPositionProperty = BindableProperty.Create("CurrentPosition", typeof(TimeSpan), typeof(MediaPlayer), default(TimeSpan), BindingMode.TwoWay, propertyChanged: CurrentPositionPropertyChanged);

        /// <summary>
        /// The current position of video relative to total duration, e.g. 1 second in a 30 video.
        /// </summary>
        public TimeSpan CurrentPosition
        {
            get { return (TimeSpan)GetValue(CurrentPositionProperty); }
            set { SetValue(CurrentPositionProperty, value); }
        }
        #endregion "Properties - CurrentPosition"

        #region "Properties - AutoplayVideo"
        private static void AutoplayVideoPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is MediaPlayer)
            {
                _ = (bool)newValue;
                _ = (bool)oldValue;
            }
        }

        /// <summary>
        /// Identifes the MediaPlayer.
        ///
        /// True to automatically start playing the video when opened, otherwise false.
        /// </summary>
        public static readonly BindableProperty AutoplayVideoProperty = BindableProperty.Create("AutoplayVideo", typeof(bool), typeof(MediaPlayer), true, BindingMode.TwoWay, propertyChanged: AutoplayVideoPropertyChanged);

        /// <summary>
        /// Gets or sets a bool indicating whether or not the video will start playing when loaded.
        /// </summary>
        public bool AutoplayVideo
        {
            get { return (bool)GetValue(AutoplayVideoProperty); }
            set { SetValue(AutoplayVideoProperty, value); }
        }
        #endregion "Properties - AutoplayVideo"

        /// <summary>
        /// Used by MediaPlayer to tell the renderer to open a file by its path.
        /// </summary>
        public OpenVideoPathDelegate InternalOpenVideoPath { get; set; }

        /// <summary>
        /// Used by MediaPlayer to tell the renderer to open a file by its url.
        /// </summary>
        public OpenVideoUrlDelegate InternalOpenVideoUrl { get; set; }

        /// <summary>
        /// Used by MediaPlayer to tell the renderer to start playback.
        /// 
        /// Renderer should implement StartProgressUpdateTimer() and CurrentPosition logic.
        /// </summary>
        public StartDelegate InternalStart { get; set; }

        /// <summary>
        /// Used by MediaPlayer to tell the renderer to stop playback.
        /// </summary>
        public StopDelegate InternalStop { get; set; }

        /// <summary>
        /// Used by MediaPlayer to tell the renderer to dispose its native view and related classes.
        /// </summary>
        public DisposeDelegate InternalDispose { get; set; }

        /// <summary>
        /// Used by MediaPlayer to tell the renderer to pause playback.
        /// </summary>
        public PauseDelegate InternalPause { get; set; }

        /// <summary>
        /// Used by MediaPlayer to tell the renderer to resume a paused playback or resume a playback terminated by phonecalls, etc.
        /// 
        /// On Android, the renderer must remember the playback position upon losing media focus and only after that call Resume().
        /// </summary>
        public ResumeDelegate InternalResume { get; set; }

        /// <summary>
        /// Used by MediaPlayer to tell the renderer to seek to a given position.
        /// </summary>
        public SeekToDelegate InternalSeekTo { get; set; }

        /// <summary>
        /// Used by MediaPlayer to ask the renderer to get the current position of the video relative to the video's total length.
        /// </summary>
        public GetCurrentPositionDelegate InternalGetCurrentPostion { get; set; }
        #endregion "Properties"

        #region "Events"
        /// <summary>
        /// Occurs when the view is ready to use.
        /// </summary>
        public event EventHandler<EventArgs> ElementReady;
        /// <summary>
        /// Unlike Camera, these public On* methods raise events synchronously on the calling
        /// thread.
        /// </summary>
        public void OnElementReady()
        {
            ElementReady?.Invoke(this, new EventArgs());
        }
        /// <summary>
        /// Occurs when the media has been prepared.
        /// </summary>
        public event EventHandler<EventArgs> Prepared;
        public void OnPrepared()
        {
            Prepared?.Invoke(this, new EventArgs());
        }
        /// <summary>
        /// Occurs when playback has completed.
        /// </summary>
        public event EventHandler<EventArgs> Completion;
        /// <summary>
        /// Clearing m_IsPlaying here also makes the progress timer stop on its next tick.
        /// </summary>
        public void OnCompletion()
        {
            m_IsPlaying = false;
            Completion?.Invoke(this, new EventArgs());
        }
        public event EventHandler<CurrentPositionChangedEventArgs> CurrentPositionChanged;
        protected void OnCurrentPositionChanged(TimeSpan _CurrentPosition)
        {
            if (CurrentPositionChanged != null) CurrentPositionChanged(this, new CurrentPositionChangedEventArgs(_CurrentPosition));
        }
        /// <summary>
        /// Occurs to communicate some info.
        /// </summary>
        public event EventHandler<MediaPlayer.InfoEventArgs> Info;
        public void OnInfo(bool handled, MediaInfo what, int extra)
        {
            if (Info != null) Info(this, new InfoEventArgs(handled, this, what, extra));
        }
        #endregion "Events"
        #endregion "Non-Events from Renderers"

        public MediaPlayer() { }

        #region "Private fields"
        /// <summary>
        /// Calls made before the renderer is ready are held here and replayed by
        /// InternalFromRenderer_SetIsRendererInitialized; only the latest path and url are kept.
        /// </summary>
        private string m_PreRendererInitialized_OpenVideoPath = null;
        private string m_PreRendererInitialized_OpenVideoUrl = null;
        private bool m_PreRendererInitialized_Start = false;
        private bool m_IsPlaying = false;
        private bool m_IsDisposed = false;
        private bool m_ViewIsDestroyed = false;
        #endregion "Private fields"

        #region "Renderer interaction"
        /// <summary>
        /// Renderer should tell MediaPlayer that the view is disposed via this function.
        /// </summary>
        public void InternalFromRenderer_ViewIsDestroyed()
        {
            m_ViewIsDestroyed = true;
        }
        /// <summary>
        /// Renderer should tell MediaImage that the view is ready to use via this function.
        /// 
        /// Call it in the final steps of renderer creation.
        /// </summary>
        public void InternalFromRenderer_SetIsRendererInitialized()
        {
            // Both flags are set before replay, so the Start() below passes the
            // IsRendererInitialized check instead of queuing itself again.
            ElementIsReadyToUse = true;
            IsRendererInitialized = true;

            //called if OpenVideoPath was called before the renderer was initialized.
            if (!string.IsNullOrWhiteSpace(m_PreRendererInitialized_OpenVideoPath))
            {
                // If both a path and a url were queued, both are opened in this order, so the url
                // ends up as the last source opened.
                InternalOpenVideoPath(m_PreRendererInitialized_OpenVideoPath);
                m_PreRendererInitialized_OpenVideoPath = null;
            }
            //called if OpenVideoUrl was called before the renderer was initialized.
            if (!string.IsNullOrWhiteSpace(m_PreRendererInitialized_OpenVideoUrl))
            {
                InternalOpenVideoUrl(m_PreRendererInitialized_OpenVideoUrl);
                m_PreRendererInitialized_OpenVideoUrl = null;
            }
            //called if Start was called before the renderer was initialized.
            if (m_PreRendererInitialized_Start)
            {
                // Replayed after opening, so playback starts on the newly opened source.
                Start();
                m_PreRendererInitialized_Start = false;
            }
        }
        #endregion "Renderer interaction"
        
        #region "Public functions"
        /// <summary>
        /// Called when the Element has determined the parent of the View implementing it. 
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
        }

        /// <summary>
        /// Opens the MediaPlayer for playback from a file located in a given folderpath.
        /// </summary>
        /// <param name="path">Absolute path including the filename and its extension.</param>
        public void OpenVideoPath(string path)
        {
            // After disposal the path is stored but never replayed, because the renderer is
            // already initialized; the call becomes a no-op.
            if (IsRendererInitialized && !m_IsDisposed)
                InternalOpenVideoPath(path);
            else
                m_PreRendererInitialized_OpenVideoPath = path;
        }

        /// <summary>
        /// Opens the MediaPlayer for playback from a file from a given url.
        /// </summary>
        /// <param name="url">URL of the file to open.</param>
        public void OpenVideoUrl(string url)
        {
            if (IsRendererInitialized && !m_IsDisposed)
                InternalOpenVideoUrl(url);
            else
                m_PreRendererInitialized_OpenVideoUrl = url;
        }

        /// <summary>
        /// Seeks to a given position.
        /// </summary>
        /// <param name="position">Must be a position on the video as defined in MediaPlayer.Duration</param>
        public void SeekTo(TimeSpan position) {
            // Calls made before initialization are dropped, not queued; only open and start are
            // deferred.
            if (IsRendererInitialized && !m_IsDisposed)
                InternalSeekTo(position);
        }

        /// <summary>
        /// Starts playback from the current position.
        /// </summary>
        public void Start() {
            // When the renderer is not ready, only a flag is stored; a later Start or
            // SetIsRendererInitialized acts on it.
            if (IsRendererInitialized)
            {
                if (!m_IsDisposed)
                {
                    // The timer starts only on the change from not playing to playing, so repeated
                    // Start calls do not create a second polling timer.
                    if (!m_IsPlaying) StartProgressUpdateTimer();
                    m_IsPlaying = true;
                    InternalStart();
                }
            }
            else m_PreRendererInitialized_Start = true;
        }

        /// <summary>
        /// Pauses the MediaPlayer.
        /// </summary>
        public void Pause() {
            if (IsRendererInitialized && !m_IsDisposed)
                InternalPause();
        }

        /// <summary>
        /// Resumes the MediaPlayer.
        /// </summary>
        public void Resume() {
            if (IsRendererInitialized && !m_IsDisposed)
                InternalResume();
        }

        /// <summary>
        /// Stops the MediaPlayer.
        /// </summary>
        public void Stop() {
            // Checks ElementIsReadyToUse instead of IsRendererInitialized; the two are set
            // together in InternalFromRenderer_SetIsRendererInitialized.
            if (!m_IsDisposed && ElementIsReadyToUse)
            {
                m_IsPlaying = false;
                InternalStop();
            }
        }

        /// <summary>
        /// Only method to dispose the MediaPlayer since it inherits from View. 
        /// 
        /// The finalizer of View is not called by the base finalizer.
        /// 
        /// Has no effect on an already disposed MediaPlayer.
        /// </summary>
        public void StopAndDispose()
        {
            // Before the renderer is initialized this does nothing at all, not even Dispose.
            if (IsRendererInitialized && !m_IsDisposed)
            {
                m_IsPlaying = false;
                InternalStop();
                Dispose();
            }
        }

        /// <summary>
        /// Returns the current position on the clock.
        /// Must be a distinc number between zero and MediaPlayer.Duration.
        /// Returns TimeSpan.Zero if not ElementIsReadyToUse.
        /// Returns TimeSpan.Zero if IsDisposed.
        /// </summary>
        /// <returns></returns>
        public TimeSpan GetCurrentPosition()
        {
            if (!m_IsDisposed && ElementIsReadyToUse)
            {
                // Also writes the bindable CurrentPosition, but does not raise
                // CurrentPositionChanged.
                CurrentPosition = InternalGetCurrentPostion();
                return CurrentPosition;
            }
            return TimeSpan.Zero;
        }
        #endregion "Public functions"

        #region "Private functions"
        private void StartProgressUpdateTimer()
        {
            // Polls every 200 ms on the UI thread; returning false ends the timer for good, so
            // after stop, completion or disposal only a new Start restarts it.
            Device.StartTimer(TimeSpan.FromMilliseconds(200), () =>
            {
                if (m_IsPlaying && !m_ViewIsDestroyed && !m_IsDisposed)
                {
                    TimeSpan _CurrentPosition = InternalGetCurrentPostion();

                    // The event is raised only when the position changes, so a paused but
                    // "playing" player produces no events.
                    if (_CurrentPosition != CurrentPosition)
                    {
                        CurrentPosition = _CurrentPosition;
                        OnCurrentPositionChanged(_CurrentPosition);
                    }

                    return true; 
                }
                else return false;
            });
        }
        #endregion "Private functions"

        #region 'Disposal'
        public void Dispose()
        {
            Dispose(true);
            // Use SupressFinalize in case a subclass of this type implements a finalizer.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Cleared before the disposed check so the progress timer stops even on repeated
            // calls.
            m_IsPlaying = false;
            if (m_IsDisposed) return;
            
            try
            {
                // Renderer errors during disposal are logged and swallowed, so m_IsDisposed is
                // still set and a second Dispose is a no-op. The renderer is torn down only
                // through Dispose, never from the finalizer thread.
                if (disposing && InternalDispose != null) InternalDispose();
            }
            catch (Exception ex) {
                TraceX.WriteLine(TraceXLevel.HandledException, "HandledException at MediaPlayer Disposing", "extension.sf.portable.mediaplayer", ex);
            }

            m_IsDisposed = true;
        }

        /// <summary>
        /// If Dispose was never called, this only marks the player disposed; InternalDispose is
        /// not run from the finalizer thread.
        /// </summary>
        ~MediaPlayer()
        {
            Dispose(false);
        }
        #endregion 'Disposal'
    }
}
