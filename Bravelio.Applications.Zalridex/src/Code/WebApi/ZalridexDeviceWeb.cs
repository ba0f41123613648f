/*
 * Device model whose state lives on the web service and is addressed by SerialNumber.
 * UpdateFromWeb fetches the remote device through the app's WebDemoConnector and copies its
 * data-member properties onto this instance by reflection. The control methods forward to the
 * matching connector calls. New instances start with DeviceSource Web and BeefSensorExists true.
 */
using Bravelio.Applications.Zalridex.Data.Enumerations;
using Bravelio.Applications.Zalridex.Data.Models;
using System;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Bravelio.Applications.Zalridex.Applications;
using Pelranix.Components.Extensions.Extensions;

namespace Bravelio.Applications.Zalridex.Code.WebApi
{
    public class ZalridexDeviceWeb : ZalridexDevice
    {

        private DateTime m_LastWebUpdate = DateTime.MinValue;
        /// <summary>
        /// Raises PropertyChanged only when the time actually changes. It is set after each copy
        /// from the web.
        /// </summary>
        public DateTime LastWebUpdate
        {
            get
            {
                return m_LastWebUpdate;
            }

            set
            {
                if (value != m_LastWebUpdate)
                {
                    m_LastWebUpdate = value;

                    OnPropertyChanged(nameof(LastWebUpdate));
                }
            }
        }


        public ZalridexDeviceWeb(bool countIndex = false) : base(countIndex)
        {
            InitializeThings();
        }

        private void InitializeThings()
        {
            DeviceSource = DeviceSource.Web;

            BeefSensorExists = true;


        }

        /// <summary>
        /// A null result, which the connector returns on any failure, leaves this instance
        /// untouched. With inUiThread the copy is posted to the main thread, so the returned task
        /// can finish before the properties change.
        /// </summary>
        public async Task UpdateFromWeb(bool inUiThread)
        {

            var webDevice = await App.Current.ZalridexDeviceManager.WebDemoConnector.GetDevice(SerialNumber);

            if (webDevice != null)
            {
                if (inUiThread)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        UpdateFromWebInternal(webDevice);
                    });
                }
                else
                {
                    UpdateFromWebInternal(webDevice);
                }
            }
        }

        private void UpdateFromWebInternal(ZalridexDevice webDevice)
        {
            // Copies each public property of ZalridexDevice that is both readable and writable and
            // carries DataMemberAttribute. Other properties keep their local values and are only
            // traced. LastContact and LastWebUpdate are set afterwards to the current time.
            var props = typeof(ZalridexDevice).GetProperties();

            foreach (var prop in props) //Alle Properties
            {

                if ((prop.CanWrite) && (prop.CanRead))
                {
                    if (prop.GetCustomAttribute(typeof(System.Runtime.Serialization.DataMemberAttribute)) != null)
                    {
                        Pelranix.Components.Extensions.Tracing.TraceX.WriteDebug(prop.Name + " mit", null, null, null, false);
                        prop.SetValue(this, prop.GetValue(webDevice));

                    }
                    else
                    {
                        Pelranix.Components.Extensions.Tracing.TraceX.WriteDebug(prop.Name + " ohne", null, null, null, false);
                    }

                }

            }
            LastContact = DateTime.Now;
            LastWebUpdate = DateTime.Now;
        }


        /// <summary>
        /// Changes only the local beef nominal value; nothing is sent to the service.
        /// </summary>
        public async override Task<double> ChangeNominalBeefTemperatur(double changeTemperature)
        {
            TemperatureBeefNominal += changeTemperature;

            return TemperatureBeefNominal;
        }


        public async override Task<double> ChangeNominalHeatingTemperatur(double changeTemperature)
        {
            TemperatureNominal += changeTemperature;

            return (await App.Current.ZalridexDeviceManager.WebDemoConnector.ChangeTemperatur(SerialNumber, changeTemperature)).ToDouble();

        }

        /// <summary>
        /// TemperatureNominal is not changed locally here; it follows with the next UpdateFromWeb.
        /// </summary>
        public async override Task SetNominalHeatingTemperature(double temperature)
        {
            await App.Current.ZalridexDeviceManager.WebDemoConnector.SetTemperatur(SerialNumber, temperature);
        }

        public async override Task<bool> ToggleSwitchOnOff()
        {

            // Returns the service's new switch state through ToBool without touching the local
            // SwitchedOn.
            return (await App.Current.ZalridexDeviceManager.WebDemoConnector.ToggleSwitchedOn(SerialNumber)).ToBool();



        }

        public async override Task SetSwitchedOn(bool switchedOn)
        {
            await App.Current.ZalridexDeviceManager.WebDemoConnector.SetSwitchedOn(SerialNumber, switchedOn);
        }


    }

}
