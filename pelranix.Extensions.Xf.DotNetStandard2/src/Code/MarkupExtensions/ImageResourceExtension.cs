/*
 * XAML markup extension that turns its Source text into an image loaded from an embedded resource;
 * static helpers also build images from a resource name or from a file path.
 */
using System;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Pelranix.Components.Extensions.Code.MarkupExtensions
{
  [ContentProperty("Source")]
  public class ImageResourceExtension : IMarkupExtension
  {

    public string Source { get; set; }

    public object ProvideValue(IServiceProvider serviceProvider)
    {

      // With no Source set the extension returns null, so the target property gets no image.
      if (Source == null)
      {
        return null;
      }

      return GetImageFromResource(resourceName: Source);

    }

    public static ImageSource GetImageFromResource(string resourceName)
    {
      // Passing a null assembly leaves the choice of assembly to ImageSource.FromResource.
      return ImageSource.FromResource(resourceName, (Assembly)null);
    }
    public static ImageSource GetImageFromFile(string fileName)
    {
      return ImageSource.FromFile(fileName);
    }

  }
}
