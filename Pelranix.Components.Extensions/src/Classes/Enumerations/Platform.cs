/*
 * Flags enumeration of platforms: each member but Unknown holds its own bit, so members combine
 * with bitwise OR, e.g. Windows | Wpf = 1 + 4 = 5.
 */
namespace Pelranix.Components.Extensions.Classes.Enumerations
{
    using System;

    [Flags]
    public enum Platform
    {
        /// <summary>
        /// Zero sets no bit, so HasFlag(Unknown) is true for every value.
        /// </summary>
        Unknown            = 0,
        Windows            = 1 << 0,
        WinForms           = 1 << 1,
        Wpf                = 1 << 2,
        Uwp                = 1 << 3,
        Linux              = 1 << 5,
        Android            = 1 << 8,
        MacOs              = 1 << 12,
        Ios                = 1 << 15
    }
}
