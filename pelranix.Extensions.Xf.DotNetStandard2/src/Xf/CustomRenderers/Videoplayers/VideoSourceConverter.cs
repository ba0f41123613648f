/*
 * Converts XAML attribute strings into video sources.
 */
using System;
using Xamarin.Forms;

namespace Pelranix.Components.Extensions.Xf.CustomRenderers.Videoplayers
{

  public class VideoSourceConverter : TypeConverter
  {

    public override object ConvertFromInvariantString(string value)
    {

      if (!string.IsNullOrWhiteSpace(value))
      {

        // An absolute URI whose scheme is not file becomes a UriVideoSource. Relative paths and
        // file URIs go to ResourceVideoSource, so this converter never produces a FileVideoSource.
        if (Uri.TryCreate(value, UriKind.Absolute, out Uri _tmpUri) && _tmpUri.Scheme != "file")
        {
          return VideoSource.FromUri(uri: value);
        }
        else
        {
          return VideoSource.FromResource(path: value);
        }

      }

      // Null, empty and whitespace-only strings throw InvalidOperationException.
      throw new InvalidOperationException("Cannot convert null or whitespace to ImageSource");

    }

  }

}
