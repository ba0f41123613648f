/*
 * Code-behind for a compiled XAML content view; its constructor only loads the XAML-defined
 * content.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Pelranix.Components.Extensions.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MeasureSizeOfDisplay : ContentView
    {
        public MeasureSizeOfDisplay()
        {
            InitializeComponent();
        }
    }
}
