/*
 * Classifies a page as landscape only when it is wider than it is tall; equal width and height
 * count as portrait.
 */
using Pelranix.Components.Extensions.Xf.Code.Enums;
using Xamarin.Forms;

namespace Pelranix.Components.Extensions.Xf.Extensions
{
  
	public static class PageExtensions
  {

    public static DeviceOrientation GetOrientation(this Page page)
    {

      if (page.Width > page.Height)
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
