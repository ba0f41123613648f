/*
 * Starts the Windows shutdown command to power off (/s) or restart (/r) after the given seconds,
 * with /f forcing running applications to close.
 */
using System.Diagnostics;

namespace Pelranix.Components.Extensions.Classes
{
    public static class OperatingSystemTools
    {
        public static void Shutdown(int delayInSeconds = 10)
        {
            var psi = new ProcessStartInfo("shutdown", $"/s /t {delayInSeconds} /f");
            Process.Start(psi);
        }

        public static void Reboot(int delayInSeconds = 10)
        {
            var psi = new ProcessStartInfo("shutdown", $"/r /t {delayInSeconds} /f");
            Process.Start(psi);
        }
    }
}
