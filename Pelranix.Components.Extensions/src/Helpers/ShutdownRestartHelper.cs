/*
 * Starts the system shutdown command hidden, either to shut down or restart after a delay in
 * seconds with -f forcing applications closed, or to abort a pending one with -a. For example,
 * Shutdown(30) runs "shutdown -s -t 30 -f". The process is not waited for; its handle is disposed
 * as soon as it starts, and a null result from Process.Start is skipped.
 */
using System.Diagnostics;

namespace Pelranix.Components.Extensions.Helpers
{
    public class ShutdownRestartHelper
    {
        private const string ConstShutdownCommand = "shutdown";

        private const string ConstShutdownArgumentsFormat = @"-s -t {0} -f";
        private const string ConstRestartArgumentsFormat = @"-r -t {0} -f";
        private const string ConstCancelArgumentsFormat = @"-a";

        public static void Shutdown(int shutdownDelayInSeconds)
        {
            StartShutdownProcess(string.Format(ConstShutdownArgumentsFormat, shutdownDelayInSeconds));
        }

        public static void Restart(int shutdownDelayInSeconds)
        {
            StartShutdownProcess(string.Format(ConstRestartArgumentsFormat, shutdownDelayInSeconds));
        }

        public static void CancelShutdown()
        {
            StartShutdownProcess(ConstCancelArgumentsFormat);
        }

        private static void StartShutdownProcess(string shutdownArguments)
        {
            Process.Start(
                new ProcessStartInfo(ConstShutdownCommand, shutdownArguments)
                {
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                })?.Dispose();
        }
    }
}
