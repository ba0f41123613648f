namespace Pelranix.Components.Extensions.Classes.Ftp
{
    /// <summary>
    /// Win32 structures used by the FTP helpers.
    /// </summary>
    public static class WINAPI
    {
        /// <summary>
        /// 64-bit file time (100 ns ticks since 1601-01-01 UTC), split in two 32-bit halves.
        /// </summary>
        public struct FILETIME
        {
            public int dwLowDateTime;
            public int dwHighDateTime;
        }
    }
}
