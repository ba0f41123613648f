/*
 * Stores a device's nominal beef temperature in Xamarin.Essentials Preferences and reads it back
 * into the device. The key is built from a fixed prefix and the device's serial number. One shared
 * instance is created by the static constructor. A null device, or one whose serial number is null
 * or whitespace, is neither saved nor loaded.
 */
using Bravelio.Applications.Zalridex.Data.Models;
using Xamarin.Essentials;

namespace Bravelio.Applications.Zalridex.Code
{
    public class SettingsManager
    {
        public static SettingsManager Default { get; private set; }
        static SettingsManager()
        {
            Default = new SettingsManager();
        }

        private SettingsManager()
        {
            InitializeThings();
        }

        private void InitializeThings()
        {
        }

        public void SetBeefNominal(ZalridexDevice device)
        {
            if (device != null)
            {
                if (!string.IsNullOrWhiteSpace(device.SerialNumber))
                {
                    string key = GetKey("BeefNominal", device);
                    Preferences.Set(key, device.TemperatureBeefNominal);
                }
            }
        }


        /// <summary>
        /// Returns nothing; the loaded value is written into the device. If no value was ever saved
        /// under the key, the device keeps its current temperature, so the fallback of 70 is not
        /// used after the ContainsKey check.
        /// </summary>
        public void GetBeefNominal(ZalridexDevice device)
        {
            if (device != null)
            {
                if (!string.IsNullOrWhiteSpace(device.SerialNumber))
                {
                    string key = GetKey("BeefNominal", device);
                    if (Preferences.ContainsKey(key))
                    {
                        double value = Preferences.Get(key, 70d);
                        device.TemperatureBeefNominal = value;
                    }
                }
            }
        }

        /// <summary>
        /// Example: prefix "BeefNominal" and serial "A1B2" give the key "BeefNominal-A1B2", so each
        /// device serial has its own stored value.
        /// </summary>
        private string GetKey(string prefix, ZalridexDevice device)
        {
            return prefix + "-" + device.SerialNumber;
        }
    }
}
