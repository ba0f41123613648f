/*
 * Abstract base for the three video source kinds, with one factory for each. The TypeConverter
 * attribute lets XAML turn a string attribute into a source through VideoSourceConverter.
 */
using Xamarin.Forms;

namespace Pelranix.Components.Extensions.Xf.CustomRenderers.Videoplayers
{

  [TypeConverter(typeof(VideoSourceConverter))]
  public abstract class VideoSource : Element
  {

    public static VideoSource FromUri(string uri)
    {
      return new UriVideoSource { Uri = uri };
    }

    public static VideoSource FromFile(string file)
    {
      return new FileVideoSource { File = file };
    }

    public static VideoSource FromResource(string path)
    {

      return new ResourceVideoSource { Path = path };

    }
  }

}
