/*
 * Converts System.Drawing colors into Xamarin.Forms colors.
 */
using System.Drawing;
using Xamarin.Forms;

namespace Pelranix.Components.Extensions.Xf.Extensions
{
  
	public static class ColorsExtension
  {

    public static Xamarin.Forms.Color ToXfColor( this System.Drawing.Color drawingColor)
    {

      // Color.Empty maps to Color.Default instead of to a component color.
      if ( drawingColor == System.Drawing.Color.Empty)
      {
        return Xamarin.Forms.Color.Default;
      }

      // Each byte channel is scaled to the 0 to 1 range, so 255 becomes 1.0 and 51 becomes 0.2.
      return new Xamarin.Forms.Color(drawingColor.R / 255.0, drawingColor.G / 255.0, drawingColor.B / 255.0, drawingColor.A / 255.0);

    }

  }

}
