/*
 * Alarm tab content that sets its tab page type to Alarm before building its XAML layout;
 * activation only defers to the base class.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bravelio.Applications.Zalridex.Controls.TabContents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Alarms : TabContentParent
    {
        public Alarms()
        {
            this.TabPageType = Code.Enumerations.TabPageType.Alarm;
            this.InitializeComponent();
        }

        public override void TabPageActivated()
        {
            base.TabPageActivated();
        }
    }
}
