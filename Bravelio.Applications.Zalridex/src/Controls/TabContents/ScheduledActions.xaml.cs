/*
 * Tab content for scheduled actions, which tags itself with its page type before its XAML layout
 * loads.
 */
using Bravelio.Applications.Zalridex.Code.Enumerations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Analytics;

namespace Bravelio.Applications.Zalridex.Controls.TabContents
{
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class ScheduledActions : TabContentParent
    {
        public     ScheduledActions()
        {
            // The base class sends this value to analytics each time the tab is activated.
            this.TabPageType = TabPageType.ScheduledAction;

            this.InitializeComponent();
        }
    }
}
