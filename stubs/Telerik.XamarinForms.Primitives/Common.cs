// Stand-in for Telerik's namespace Telerik.XamarinForms.Common: the app only names it in a using,
// so this one empty type makes the namespace exist.
namespace Telerik.XamarinForms.Common
{
	public static class CommonNamespace
	{
	}
}
