/*
 * Reads and sets the Caps Lock, Num Lock and Scroll Lock toggle states through the Win32 user32
 * functions. Reading takes the toggle bit from GetKeyState. Setting compares the wanted value with
 * the current state and, only when they differ, simulates a press and release of the key with
 * keybd_event, which flips the toggle.
 */
using System.Runtime.InteropServices;

namespace Pelranix.Components.Extensions.Classes
{
    public static class KeyboardLeds
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        private static extern short GetKeyState(int keyCode);

        [DllImport("user32.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, int dwExtraInfo);

        private const byte VK_SHIFT = 0x10;
        private const byte VK_CAPSLOCK = 0x14;
        private const byte VK_NUMLOCK = 0x90;
        private const byte VK_SCROLLLOCK = 0x91;
        private const uint KEYEVENTF_EXTENDEDKEY = 0x1;
        private const int KEYEVENTF_KEYUP = 0x2;
        private const int KEYEVENTF_KEYDOWN = 0;

        public static bool CapsLock { get => GetCapsLock(); set => SetCapsLock(value); }
        public static bool NumLock { get => GetNumLock(); set => SetNumLock(value); }
        public static bool ScrollLock { get => GetScrollLock(); set => SetScrollLock(value); }

        private static bool GetCapsLock()
        {
            // Only the low toggle bit is read; the high bit tells whether the key is held down.
            return ((ushort)GetKeyState(VK_CAPSLOCK) & 0x0001) != 0;
        }

        private static void SetCapsLock(bool value)
        {
            // Setting the value the toggle already has sends no input at all.
            if (GetCapsLock() != value)
            {
                // Each toggle is a key-down event followed by a key-up event, both with the
                // extended-key flag.
                keybd_event(VK_CAPSLOCK, 0x45, KEYEVENTF_EXTENDEDKEY, 0);
                keybd_event(VK_CAPSLOCK, 0x45, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, 0);

                // Switching Caps Lock off is followed by a simulated Shift press and release;
                // switching it on sends only the Caps Lock key.
                if (!value)
                {
                    keybd_event(VK_SHIFT, 0x45, KEYEVENTF_EXTENDEDKEY, 0);
                    keybd_event(VK_SHIFT, 0x45, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, 0);
                }
            }
        }

        private static bool GetNumLock()
        {
            return ((ushort)GetKeyState(VK_NUMLOCK) & 0x0001) != 0;
        }

        private static void SetNumLock(bool value)
        {
            // Same pattern as Caps Lock, without any extra key events.
            if (GetNumLock() != value)
            {
                keybd_event(VK_NUMLOCK, 0x45, KEYEVENTF_EXTENDEDKEY, 0);
                keybd_event(VK_NUMLOCK, 0x45, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, 0);
            }
        }

        private static bool GetScrollLock()
        {
            return ((ushort)GetKeyState(VK_SCROLLLOCK) & 0x0001) != 0;
        }

        private static void SetScrollLock(bool value)
        {
            if (GetScrollLock() != value)
            {
                keybd_event(VK_SCROLLLOCK, 0x45, KEYEVENTF_EXTENDEDKEY, 0);
                keybd_event(VK_SCROLLLOCK, 0x45, KEYEVENTF_EXTENDEDKEY | KEYEVENTF_KEYUP, 0);
            }
        }
    }
}
