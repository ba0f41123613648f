using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;

namespace Pelranix.Components.Extensions
{
    /// <summary>
    /// Helpers for running outside Windows (Mono, .NET on Linux/macOS).
    /// </summary>
    public static class MonoHelper
    {
        /// <summary>
        /// true when not running on Windows, so paths take the Unix form.
        /// </summary>
        public static bool IsRunningOnMono
        {
            get { return Type.GetType("Mono.Runtime") != null || !OperatingSystem.IsWindows(); }
        }

        /// <summary>
        /// true when running on Linux inside the Windows Subsystem for Linux.
        /// </summary>
        public static bool IsRunningUbuntuOnWindows
        {
            get
            {
                try
                {
                    return OperatingSystem.IsLinux()
                        && File.Exists("/proc/version")
                        && File.ReadAllText("/proc/version").IndexOf("microsoft", StringComparison.OrdinalIgnoreCase) >= 0;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The MAC address of each network adapter (upper-case hex, e.g. 0A1B2C3D4E5F);
        /// adapters without an address and loopback adapters are left out.
        /// </summary>
        public static string[] GetNetworkInterfaces()
        {
            List<string> macs = new List<string>();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;

                string mac = nic.GetPhysicalAddress().ToString().ToUpperInvariant();
                if (string.IsNullOrEmpty(mac) || mac.Trim('0').Length == 0) continue;

                macs.Add(mac);
            }
            return macs.ToArray();
        }

        /// <summary>
        /// Replaces the Windows separator '\' with the one of the running OS.
        /// </summary>
        public static string CorrectFilesystemPathWitCorrectOsSpecificDirectorySeperatorChar(string path)
        {
            if (path == null) return null;
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
