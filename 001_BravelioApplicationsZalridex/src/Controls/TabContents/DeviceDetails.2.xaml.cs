#region Imports

#region Using Directives


using Bravelio.Applications.Zalridex.Foundation;

using pelranix.Common;
using pelranix.Common.Animation;
using pelranix.Common.Time;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

#endregion

namespace Bravelio.Applications.Zalridex.Controls.TabContents
{
    /// <summary>
    /// Shows the temperatures, alarm and power state of a single device.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeviceDetails : TabContentParent
    {
    }
}
