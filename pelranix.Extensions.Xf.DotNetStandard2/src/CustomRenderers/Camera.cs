using System;
using Pelranix.Components.Extensions.CustomRenderers.Cameras;
using Xamarin.Forms;

namespace Pelranix.Components.Extensions.CustomRenderers
{
    /// <summary>
    /// Camera renderer for Android only. On iOS you should just use UIImagePickerController..
    /// 
    /// Google "Record audio" and "Record video" permissions i AndroidManifest.xml.
    /// Google "Write external storage" and "Read external storage" permissions i AndroidManifest.xml.
    /// Google "Camera" permissions i AndroidManifest.xml.
    /// 
    /// Make sure your application implements ImageSource.FromResource() to enable splashscreen and launcher icon on Android.
    /// </summary>
    public class Camera : View
    {
        /// <summary>
        /// OnPictureTaken();
        /// </summary>
        /// <param name="sender">The instance that sent the event.</param>
        /// <param name="e">Arguments from the event.</param>
        public class PictureTakenEventArgs : EventArgs
        {
            public string FileName { get; private set; }

            public PictureTakenEventArgs(string _FileName) { FileName = _FileName; }
        }
        
        /// <summary>
        /// OnVideoRecordingEnded();
        /// </summary>
        /// <param name="sender">The instance that sent the event.</param>
        /// <param name="e">Arguments from the event.</param>
        public class VideoRecordingEndedEventArgs : EventArgs
        {
            public string FileName { get; private set; }

            public VideoRecordingEndedEventArgs(string _FileName) { FileName = _FileName; }
        }

        public class VideoRecordingStartedEventArgs : EventArgs
        {
            public string FileName { get; private set; } = null;

            public VideoRecordingStartedEventArgs(string _fileName)
            {
                FileName = _fileName;
            }
        }

        /// <summary>
        /// ErrorRaised();
        /// </summary>
        /// <param name="sender">The instance that sent the event.</param>
        /// <param name="e">Arguments from the event.</param>
        public class ErrorRaisedEventArgs : EventArgs
        {
            public string Message { get; private set; }

            public ErrorRaisedEventArgs(string _Message) { Message = _Message; }
        }

        public class InternalFocusAndExposeTapEventArgs : EventArgs
        {
            public Point Location { get; private set; }

            public InternalFocusAndExposeTapEventArgs(Point _Location)
            {
                Location = _Location;
            }
        }

        public class InternalToggleCaptureModeEventArgs : EventArgs
        {
            public CaptureMode Mode { get; private set; }

            public InternalToggleCaptureModeEventArgs(CaptureMode _Mode)
            {
                Mode = _Mode;
            }
        }

        /// <summary>
        /// Occurs when a picture has been taken.
        /// 
        /// Must be called on MainThead.
        /// </summary>
        public event EventHandler<PictureTakenEventArgs> PictureTaken;

        /// <summary>
        /// Must be called on MainThead.
        /// </summary>
        public void OnPictureTaken(string _FileName)
        {
            // The handler runs later on the UI thread, not inside this call, so a caller on a
            // camera thread returns before subscribers see the event.
            Device.BeginInvokeOnMainThread(() =>
            {
                // The null check runs on the UI thread at dispatch time, so a handler removed
                // between the call and the dispatch is not invoked.
                if(PictureTaken != null) PictureTaken(this, new PictureTakenEventArgs(_FileName));
            });
        }

        /// <summary>
        /// Occurs when a video recording has ended.
        /// 
        /// Must be called on MainThead.
        /// </summary>
        public event EventHandler<VideoRecordingEndedEventArgs> VideoRecordingEnded;

        /// <summary>
        /// Must be called on MainThead.
        /// </summary>
        public void OnVideoRecordingEnded(string _FileName)
        {
            // Queued to the UI thread like OnPictureTaken; the file name is captured by the
            // closure and delivered unchanged.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (VideoRecordingEnded != null) VideoRecordingEnded(this, new VideoRecordingEndedEventArgs(_FileName));
            });
        }

        public event EventHandler<VideoRecordingStartedEventArgs> VideoRecordingStarted;

        /// <summary>
        /// Must be called on MainThead.
        /// </summary>
        /// <param name="_fileName"></param>
        public void OnVideoRecordingStarted(string _fileName) {
            // Queued to the UI thread; subscribers may see this after the caller has moved on.
            Device.BeginInvokeOnMainThread(() => {
                if (VideoRecordingStarted != null) VideoRecordingStarted(this, new VideoRecordingStartedEventArgs(_fileName));
            });
        }

        /// <summary>
        /// Occurs when an error is raised.
        /// 
        /// Must be called on MainThead.
        /// </summary>
        public event EventHandler<ErrorRaisedEventArgs> ErrorRaised;

        /// <summary>
        /// Must be called on MainThead.
        /// </summary>
        protected void OnErrorRaised(string _Message)
        {
            // Protected, so renderers report errors through InternalErrorRaised, which forwards
            // here.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (ErrorRaised != null) ErrorRaised(this, new ErrorRaisedEventArgs(_Message));
            });
        }

        /// <summary>
        /// Occurs when the native view has been connected to the xf element.
        /// 
        /// Must be called on MainThead.
        /// </summary>
        public event EventHandler<EventArgs> RendererConnected;

        /// <summary>
        /// Must be called on MainThead.
        /// </summary>
        public void OnRendererConnected()
        {
            // Raised asynchronously on the UI thread, so code that runs right after the renderer
            // calls this cannot assume subscribers have already reacted.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (RendererConnected != null) RendererConnected(this, new EventArgs());
            });
        }

        /// <summary>
        /// These flags and texts are plain properties with no change notification; setting them
        /// does not by itself update a renderer.
        /// </summary>
        public bool IsVisible_CameraUnavailableLabel { get; set; } = false;
        public bool IsVisible_ResumeButton { get; set; } = false;
        public bool IsVisible_RecordButton { get; set; } = false;
        public bool IsVisible_CameraButton { get; set; } = false;
        public bool IsVisible_PhotoButton { get; set; } = false;
        public bool IsVisible_LivePhotoModeButton { get; set; } = false;
        public bool IsVisible_CaptureModeControl { get; set; } = false;
        public bool IsVisible_CapturingLivePhotoLabel { get; set; } = false;
        public bool IsEnabled_CameraUnavailableLabel { get; set; } = false;
        public bool IsEnabled_ResumeButton { get; set; } = false;
        public bool IsEnabled_RecordButton { get; set; } = false;
        public bool IsEnabled_CameraButton { get; set; } = false;
        public bool IsEnabled_PhotoButton { get; set; } = false;
        public bool IsEnabled_LivePhotoModeButton { get; set; } = false;
        public bool IsEnabled_CaptureModeControl { get; set; } = false;
        public bool IsEnabled_CapturingLivePhotoLabel { get; set; } = false;
        public string Text_RecordButton{ get; set; }
        public string Text_LivePhotoModeButton { get; set; }

        /// <summary>
        /// Occurs when internal togglemoviercording has been called.
        /// </summary>
        public event EventHandler<EventArgs> InternalToggleMovieRecording;

        /// <summary>
        /// Unlike the public On* methods, the Internal* events are raised synchronously on the
        /// caller's thread with no UI-thread dispatch.
        /// </summary>
        protected void OnInternalToggleMovieRecording()
        {
            if (InternalToggleMovieRecording != null) InternalToggleMovieRecording(this, new EventArgs());
        }
        /// <summary>
        /// Occurs when internal togglelivephotomode has been called.
        /// </summary>
        public event EventHandler<EventArgs> InternalToggleLivePhotoMode;

        protected void OnInternalToggleLivePhotoMode()
        {
            if (InternalToggleLivePhotoMode != null) InternalToggleLivePhotoMode(this, new EventArgs());
        }
        /// <summary>
        /// Occurs when internal capturephoto has been called.
        /// </summary>
        public event EventHandler<EventArgs> InternalCapturePhoto;

        protected void OnInternalCapturePhoto()
        {
            if (InternalCapturePhoto != null) InternalCapturePhoto(this, new EventArgs());
        }
        /// <summary>
        /// Occurs when internal focusandexposetap has been called.
        /// </summary>
        public event EventHandler<InternalFocusAndExposeTapEventArgs> InternalFocusAndExposeTap;

        /// <summary>
        /// The point is passed as given; per FocusAndExposeTap it is in full-view coordinates, not
        /// relative to this view.
        /// </summary>
        protected void OnInternalFocusAndExposeTap(Point _Location)
        {
            if (InternalFocusAndExposeTap != null) InternalFocusAndExposeTap(this, new InternalFocusAndExposeTapEventArgs(_Location));
        }
        /// <summary>
        /// Occurs when internal changecamera has been called.
        /// </summary>
        public event EventHandler<EventArgs> InternalChangeCamera;

        protected void OnInternalChangeCamera()
        {
            if (InternalChangeCamera != null) InternalChangeCamera(this, new EventArgs());
        }
        /// <summary>
        /// Occurs when internal togglecapturemode has been called.
        /// </summary>
        public event EventHandler<InternalToggleCaptureModeEventArgs> InternalToggleCaptureMode;

        /// <summary>
        /// Only the event is raised; CurrentCaptureMode is not changed here, so the renderer or
        /// caller must update it.
        /// </summary>
        protected void OnInternalToggleCaptureMode(CaptureMode _Mode)
        {
            if (InternalToggleCaptureMode != null) InternalToggleCaptureMode(this, new InternalToggleCaptureModeEventArgs(_Mode));
        }

        /// <summary>
        /// Default: Auto
        /// </summary>
        public CaptureFlashMode FlashMode { get; set; }
        /// <summary>
        /// Sets the path of where files are saved when recording.
        /// 
        /// If not set, files are saved to the standard DCIM directory.
        /// 
        /// Path should end with /.
        /// </summary>
        public string OutputPath { get; set; } = null;
        /// <summary>
        /// Set to true to start recording.
        /// Set to false to stop current recording AND ONLY start a new recording.
        /// </summary>
        public bool VideoIsRecording { get; set; } = false;

        /// <summary>
        /// Saves the recorded video to the gallery. Only applicable when recording.
        /// Default: true
        /// </summary>
        public bool StoreVideoToGallery { get; set; }

        /// <summary>
        /// Saves the photo to the gallery. Only applicable when taking photo.
        /// Default: true
        /// </summary>
        public bool StorePhotoToGallery { get; set; }
        /// <summary>
        /// Only has an effect on iOS 9 devices.
        /// Default: false
        /// </summary>
        public bool UseLivePhotoIfAvailable { get; set; }
        
        /// <summary>
        /// Converts recorded videos to mp4 videos after recording has stopped. May conversion can take some time. Only effective if
        /// outputformat isn't mp4 to begin with.
        /// 
        /// Default: false
        /// </summary>
        public bool ConvertVideosToMp4 { get; set; }

        /// <summary>
        /// The current capturemode.
        /// </summary>
        public CaptureMode CurrentCaptureMode { get; set; }

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public Camera()
        {
            // Defaults documented on the properties are set here: both gallery flags true, live
            // photo off, Photo mode, Auto flash.
            StoreVideoToGallery = true;
            StorePhotoToGallery = true;
            UseLivePhotoIfAvailable = false;
            CurrentCaptureMode = CaptureMode.Photo;
            FlashMode = CaptureFlashMode.Auto;
        }

        /// <summary>
        /// Toggles between Photo and Video modes.
        /// </summary>
        public void ToggleCaptureMode(CaptureMode mode)
        {
            // Every public command below only raises its Internal* event; with no renderer
            // subscribed, the call has no effect.
            OnInternalToggleCaptureMode(mode);
        }
        /// <summary>
        /// Changes between back and front camera.
        /// </summary>
        public void ChangeCamera()
        {
            OnInternalChangeCamera();
        }

        /// <summary>
        /// Focuses and exposes a point in the view.
        /// 
        /// NOTE: Compensate location coordinates for the device size in layout. The location does not respect margins in the absolutelayout.
        /// So you have to modify the exsisting layout bounds values to make the location look proper.
        /// </summary>
        /// <param name="location">Coordinates in points respecting the device size (views fullsize). Not points relative to the view.</param>
        public void FocusAndExposeTap(Point location)
        {
            OnInternalFocusAndExposeTap(location);
        }

        /// <summary>
        /// Captures a still image.
        /// </summary>
        public void CapturePhoto()
        {
            OnInternalCapturePhoto();
        }

        /// <summary>
        /// Toggles live photo mode on and off.
        /// </summary>
        public void ToggleLivePhotoMode()
        {
            OnInternalToggleLivePhotoMode();
        }

        /// <summary>
        /// Toggles movie recording on and off.
        /// </summary>
        public void ToggleMovieRecording()
        {
            OnInternalToggleMovieRecording();
        }

        /// <summary>
        /// Public bridge so renderers can reach the protected OnErrorRaised; the message is
        /// delivered on the UI thread.
        /// </summary>
        public void InternalErrorRaised(string message)
        {
            OnErrorRaised(message);
        }

        /// <summary>
        /// Empty hooks; calling them changes nothing.
        /// </summary>
        public void InternalIsVisibleChanged() { }
        public void InternalIsEnabledChanged() { }
        public void InternalTextChanged() { }
    }
}
