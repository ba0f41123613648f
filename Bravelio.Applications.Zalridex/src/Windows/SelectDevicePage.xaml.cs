/*
 * Device picker page that shows the device manager's device list and, once a device is chosen,
 * makes that device's overview the app's main page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Bravelio.Applications.Zalridex.Applications;

namespace Bravelio.Applications.Zalridex.Windows
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectDevicePage : ContentPage
    {
        public SelectDevicePage(
            )
        {
            this.InitializeComponent();

            // Sets the shared manager's UpdateAllDevices flag to true before the list is bound to
            // the manager's Devices collection.
            App.Current.ZalridexDeviceManager.UpdateAllDevices = true;
            this.m_DeviceList.ItemsSource = App.Current.ZalridexDeviceManager.Devices;
            this.m_DeviceList.ItemSelected += DeviceList_ItemSelected;
        }

        private void DeviceList_ItemSelected(
            object _Sender,
            SelectedItemChangedEventArgs _Args
            )
        {
            var selectedDevice = (this.m_DeviceList.SelectedItem as Bravelio.Applications.Zalridex.Data.Models.ZalridexDevice);

            // The as-cast yields null for a cleared selection or a non-device item, so those are
            // ignored.
            if (selectedDevice != null)
            {
                // The list is unbound from the shared collection before the main page is replaced.
                this.m_DeviceList.ItemsSource = null;
                App.Current.MainPage = new DeviceOverviewPage(selectedDevice);
            }
        }
    }
}
