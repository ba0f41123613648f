/*
 * Pairs a display name with a video source; ToString returns the name, so list controls show it.
 */
namespace Pelranix.Components.Extensions.Xf.CustomRenderers.Videoplayers
{
  public class VideoInfo
  {
    public string DisplayName { get; set; }
    public VideoSource VideoSource { get; set; }

    public override string ToString()
    {
      return DisplayName;
    }

  }

}
