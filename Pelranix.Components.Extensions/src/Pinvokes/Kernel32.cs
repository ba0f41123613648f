using System;
using System.Runtime.InteropServices;

namespace Pelranix.Components.Extensions.Pinvokes
{
	/// <summary>
	/// Win32-Kernel_Funktionen:
	/// </summary>
	public class Kernel32
	{
		/// <summary>
		/// Library für MoveMemory:
		/// </summary>
		[DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory")]
		public static extern void CopyMemory(IntPtr Destination, IntPtr Source, Int32 Length);

	}
}
