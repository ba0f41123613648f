using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelranix.Components.Extensions.Helpers
{
	public class CsvImport
	{
		private const string ExceptionQuotationError = "Not correctly quoted value in line {0}!";

		private const char DefaultSeparator = ';';
		private const char DefaultQuotation = '"';

		public static string[] GetCsvValues(string line, int lineNumber, char separator = DefaultSeparator, char quotation = DefaultQuotation)
		{
			var listOfValues = new List<string>();
			// Leerzeichen und Tabs am Ende löschen
			line = line.TrimEnd(new[] { ' ', '\t' });
			var previousWasSeparator = false;
			while (line != String.Empty)
			{
				// Lösche das Trennzeichen führende Zeichen
				if (previousWasSeparator && line[0] == separator) { line = line.Substring(1); }
				// Leerzeichen/Tabs am Anfang löschen
				line = line.TrimStart(new[] { ' ', '\t' });
				// prüfen, ob der erste Zeichen das Quotation-Zeichen ist:
				if (line.Length > 0 && line[0] == quotation)
				{
					// Quotation-Zeichen löschen
					line = line.Substring(1);

					// Index-Nummer des gequoteten Inhalts ermitteln
					var end = line.IndexOf(quotation);
					// wenn es kein Ende gibt, ist es ein Fehler
					if (end < 0) { throw new FormatException(string.Format(ExceptionQuotationError, lineNumber)); }
					// Quoted Wert entnehmen & Zeichen wird gelöscht
					listOfValues.Add(line.Substring(0, end));                   
					// There are no escaped quotes; a doubled quote ends the value early and then
					// fails the separator check.
					line = line.Substring(end + 1);
					// Leerzeichen/Tabs am Anfang löschen
					line = line.TrimStart(new[] { ' ', '\t' });
					// Format-Fehler, wenn nach dem gequoteten Inhalt nicht sofort ein Trennzeichens ansteht:
					if (line != String.Empty && line[0] != separator) { throw new FormatException(string.Format(ExceptionQuotationError, lineNumber)); }
					// The flag lets the next pass drop exactly one separator. A leading separator,
					// or two in a row, gives an empty value. A trailing separator adds no value,
					// so "a;" yields one item.
					previousWasSeparator = line.Length > 0 && line[0] == separator;
				}
				else  // Kein Quoted-Inhalt!!!
				{
					// Index-Nummer des nächstes Trennzeichens ermitteln:
					var nextSeparatorIndex = line.IndexOf(separator);
					// wird keines gefunden, dann ist der Index das Ende der Zeile:
					if (nextSeparatorIndex < 0) { nextSeparatorIndex = line.Length; }
					// Unquoted-Inhalt wird ermittelt:
					listOfValues.Add(line.Substring(0, nextSeparatorIndex));
					// Zeile aktualisieren
					line = line.Substring(nextSeparatorIndex);
					previousWasSeparator = line.Length > 0 && line[0] == separator;
				}
			}
			// Value-Array zurückgeben:
			return listOfValues.ToArray();
		}
	}
}
