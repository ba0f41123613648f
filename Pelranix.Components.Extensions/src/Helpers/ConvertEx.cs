/*
 * Parses strings into bytes and returns 0 or null when parsing fails or the value is out of range,
 * such as "300".
 */
using System;
using System.Globalization;

namespace Pelranix.Components.Extensions.Helpers
{
	public class ConvertEx
	{
		/// <summary>
		/// With the default NumberStyles.None only plain digits parse, so " 5" gives 0.
		/// </summary>
		public static byte StringToByte(string s, NumberStyles numberStyles = NumberStyles.None)
		{
			byte result;
			return Byte.TryParse(s, numberStyles, null, out result) ? result : (byte)0;
			
		}


		public static byte? StringToByteNullable(string s)
		{
			byte result;
			return Byte.TryParse(s, out result) ? result : (byte?)null;
		}

	}
}
