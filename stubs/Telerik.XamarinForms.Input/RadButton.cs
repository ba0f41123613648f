// Stand-in for Telerik's RadButton: the app sets only what Xamarin.Forms' Button has.
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
	public class RadButton : Button
	{
	}
}
