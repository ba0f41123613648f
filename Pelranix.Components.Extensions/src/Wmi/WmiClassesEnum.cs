/*
 * Member names match WMI class names and are numbered 0 to 9, so ToString on a member gives the
 * class name, e.g. Win32_VideoController.
 */
namespace Pelranix.Components.Extensions.Wmi
{
    public enum WmiClassesEnum
    {
        Win32_Desktop = 0,
        Win32_DesktopMonitor = 1,
        Win32_VideoSettings = 2,
        Win32_VideoConfiguration = 3,
        Win32_VideoController = 4,
        Win32_DisplayConfiguration = 5,
        Win32_DisplayControllerConfiguration = 6,
        CIM_VideoControllerResolution = 7,
        CIM_DesktopMonitor = 8,
        CIM_VideoController = 9,
    }
}
