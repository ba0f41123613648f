/*
 * Shows one device: the page binds its controls to the device, tells the shared device manager to
 * update just that device, and forwards the temperature and on/off button taps to methods on the
 * device. The settings button opens the system settings for the app.
 */
using Bravelio.Applications.Zalridex.Applications;
using Bravelio.Applications.Zalridex.Data.Models;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bravelio.Applications.Zalridex.Windows
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeviceOverviewPage : ContentPage
    {
        public ZalridexDevice CurrentDevice { get; private set; }

        public DeviceOverviewPage(ZalridexDevice device)
        {
            CurrentDevice = device;
            InitializeComponent();
            
            // The XAML bindings resolve against the device, so its properties fill the page.
            BindingContext = device;

            // Turns off the manager's all-devices mode and names this device as its single update
            // target.
            App.Current.ZalridexDeviceManager.UpdateAllDevices = false;
            App.Current.ZalridexDeviceManager.DeviceToBeUpdated = device;

        }

        /// <summary>
        ///     Opens the system settings page of the app.
        /// </summary>
        private void Button_Clicked(object sender, EventArgs e)
        {
            AppInfo.ShowSettingsUI();
        }

        private void BtnTempUp_Clicked(object sender, EventArgs e)
        {
            // Raises the nominal heating temperature by one step; the down button passes -1 to the
            // same method.
            CurrentDevice.ChangeNominalHeatingTemperatur(1);
        }

        private void BtnTempDown_Clicked(object sender, EventArgs e)
        {
            CurrentDevice.ChangeNominalHeatingTemperatur(-1);
        }

        private void BtnOnOff_Clicked(object sender, EventArgs e)
        {
            CurrentDevice.ToggleSwitchOnOff();
        }
    }
}
