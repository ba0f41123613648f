/*
 * XAML markup extension that turns its Source string into an image loaded from an embedded
 * resource, returning null when Source is null. The static helpers load an image either from an
 * embedded resource name or from a file name.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bravelio.Applications.Zalridex.Code.MarkupExtensions
{
    [ContentProperty(nameof(Source))]
    public class ImageResourceExtension : IMarkupExtension
    {

        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Source == null)
            {
                return null;
            }



            return GetImageFromResource(Source);

        }

        public static ImageSource GetImageFromResource(string resourceName)
        {

            return ImageSource.FromResource(resourceName, (System.Reflection.Assembly)null);
        }
        public static ImageSource GetImageFromFile(string fileName)
        {

            return ImageSource.FromFile(fileName);
        }

    }


}
