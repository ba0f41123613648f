using Bravelio.Applications.Zalridex.Code.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(Bravelio.Applications.Zalridex.Code.ZalridexServices))]

namespace Bravelio.Applications.Zalridex.Code
{
    /// <summary>
    /// The app's services, registered for the DependencyService; hands out the one device manager.
    /// </summary>
    public class ZalridexServices : IZalridexServices
    {
        private class DeviceManager : ZalridexDeviceManager
        {
        }

        private ZalridexDeviceManager m_ZalridexDeviceManager;

        public ZalridexDeviceManager GetZalridexDeviceManager()
        {
            if (m_ZalridexDeviceManager == null)
            {
                m_ZalridexDeviceManager = new DeviceManager();
            }
            return m_ZalridexDeviceManager;
        }
    }
}
