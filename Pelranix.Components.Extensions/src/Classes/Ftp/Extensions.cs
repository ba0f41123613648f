/*
 * Turns a Win32 FILETIME's two 32-bit halves into a UTC DateTime, returning null when both halves
 * are zero.
 */
namespace Pelranix.Components.Extensions.Classes.Ftp
{
    public static class Extensions
    {
        /// <summary>
        /// converts file time to DateTime Value
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static System.Nullable<System.DateTime> ToDateTime(this WINAPI.FILETIME time)
        {
            if (time.dwHighDateTime == 0 && time.dwLowDateTime == 0)
            {
                return null;
            }

            long longTime = ((long)time.dwHighDateTime) << 32;
            // The uint cast avoids sign extension, so a low half of -1 adds 0xFFFFFFFF rather than
            // setting all 64 bits.
            longTime |= (uint)time.dwLowDateTime;

            return System.DateTime.FromFileTimeUtc(longTime);
        }
    }
}
