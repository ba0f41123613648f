/*
 * Classifies a view as landscape only when it is wider than it is tall; equal width and height
 * count as portrait.
 */
using Pelranix.Components.Extensions.Xf.Code.Enums;
using Xamarin.Forms;

namespace Pelranix.Components.Extensions.Xf.Extensions
{
  public static class ViewExtensions
  {

    public static DeviceOrientation GetOrientation(this View view)
    {

      if (view.Width > view.Height)
      {
        return DeviceOrientation.Landscape;
      }

      else
      {
        return DeviceOrientation.Portrait;
      }
    }
  }
}
