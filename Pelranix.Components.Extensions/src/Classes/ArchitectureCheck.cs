/*
 * Reports whether the process runs as 64-bit or 32-bit by checking the native pointer size.
 */
using System;

namespace Pelranix.Components.Extensions.Classes
{
    public class ArchitectureCheck
    {
        public static bool Is64bit { get { return IntPtr.Size == 8; } }
        public static bool Is32bit { get { return IntPtr.Size == 4; } }
    }
}
