using System;

namespace Pelranix.Components.Extensions.Helpers
{
	/// <summary>
	/// Statische Helper um DateTimes zu konvertieren:
	/// </summary>
	public class DateTimeHelpers
	{
		/// <summary>
		/// Konvertiert die gegebene Zeit in einen EPOCH-Wert:
		/// </summary>
		/// <param name="dateTime">Der DateTime-Wert</param>
		/// <returns>Konverter EPOCH-Wert</returns>
		public static long ToEpoch(DateTime dateTime)
		{
			// The kind is ignored: local and UTC values are both measured against 1970-01-01 with
			// no conversion. Fractions are cut off, so 1.9 s gives 1.
			return (long)(dateTime - new DateTime(1970, 1, 1)).TotalSeconds;
		}

		/// <summary>
		/// Wandelt das EPOCH in eine DateTime:
		/// </summary>
		/// <param name="epoch">EPOCH-Wert</param>
		/// <returns>DateTime-Wert</returns>
		public static DateTime FromEpoch(long epoch)
		{
			// The result has DateTimeKind.Unspecified, so callers must know whether the epoch was
			// UTC.
			return new DateTime(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified).AddSeconds(epoch);
		}



		/// <summary>
		/// ToEpoch-Nullable
		/// </summary>
		/// <param name="dateTime">Ein nullable Wert</param>
		/// <returns>Arbeitet auch mit null-Werten!</returns>
		public static long? ToEpoch(DateTime? dateTime)
		{
			if (!dateTime.HasValue) { return null; }
			return ToEpoch(dateTime.Value);
		}

		/// <summary>
		/// FromEpoch-Nullable
		/// </summary>
		/// <param name="epoch">Ein nullable Wert</param>
		/// <returns>Arbeitet auch mit null-Werten!</returns>
		public static DateTime? FromEpoch(long? epoch)
		{
			if (!epoch.HasValue) { return null; }
			return FromEpoch(epoch.Value);
		}

	}
}
