/*
 * Defines the video playback states and a controller with read-write status and duration; NotReady
 * is the default status.
 */
using System;
namespace Pelranix.Components.Extensions.Xf.CustomRenderers.Videoplayers
{
    public enum VideoStatus
    {
        NotReady,
        Playing,
        Paused
    }
    public interface IVideoPlayerController
    {
        VideoStatus Status { get; set; }
        TimeSpan Duration { get; set; }       
    }
}
