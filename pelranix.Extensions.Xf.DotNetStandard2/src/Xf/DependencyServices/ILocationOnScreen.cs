/*
 * Exposes screen height and width both in Dip and in pixels, plus density, and gives a view's
 * top-left point in the main form, with a separate Dip variant.
 */
namespace Pelranix.Components.Extensions.Xf.DependencyServices
{
    public interface ILocationOnScreen
    {
        double ScreenHeightDip { get;}
        double ScreenWidthDip { get; }
        double ScreenHeightPixels { get; }
        double ScreenWidthPixels { get; }
        double ScreenDensity { get; }
        Xamarin.Forms.Point GetTopLeftPositioninMainForm(Xamarin.Forms.VisualElement subView);
        Xamarin.Forms.Point GetTopLeftPositioninMainFormDip(Xamarin.Forms.VisualElement subView);
    }
}
