/*
 * Stores one resource text per language code on top of LocalizationString, with German and English
 * exposed as named shortcuts. A new instance seeds "de" and "en" with empty text. Parse fills an
 * instance from a "code:text||code:text" definition, and Clone copies every stored entry into a
 * fresh instance.
 */
using Pelranix.Components.Extensions.Classes;
using System;
using System.ComponentModel;

namespace Bravelio.Applications.Zalridex.Data.Code {
	[TypeConverter(typeof(ZalridexLocalizationStringTypeConverter))]
	public class ZalridexLocalizationString : LocalizationString, INotifyPropertyChanged {

		public const string LanguageDe = "de";
		public const string LanguageEn = "en";

		/// <summary>
		/// Deutscher Eintrag für diese Ressource
		/// </summary>
		public string De { get => LocalizedStrings[LanguageDe]; set => LocalizedStrings[LanguageDe] = value; }

		/// <summary>
		/// Englischer Eintrag für diese Ressource
		/// </summary>
		public string En { get => LocalizedStrings[LanguageEn]; set => LocalizedStrings[LanguageEn] = value; }

		/// <summary>
		/// Sorgt für die Benachrichtigung wenn sich eine Eigenschaft geändert hat
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(String propertyName) {
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Konstruktor
		/// </summary>
		public ZalridexLocalizationString() {
			// Seeds both shortcut languages with empty text, so a definition or clone that lacks
			// one of them still leaves it set.
			SetStringForLanguage(LanguageDe, String.Empty);
			SetStringForLanguage(LanguageEn, String.Empty);
		}

		public static ZalridexLocalizationString Parse(string definition) {
			ZalridexLocalizationString resource = new ZalridexLocalizationString();

			// For example, "de:Hallo||en:Hello" gives two items. Empty segments are dropped, so an
			// empty definition yields only the constructor's empty entries.
			string[] items = definition.Split(new[] { "||" }, System.StringSplitOptions.RemoveEmptyEntries);

			foreach (string item in items) {
				// Only the first colon splits code from text, so "en:Time: 10" stores "Time: 10"
				// under "en". An item without any colon aborts the whole parse.
				int separatorIndex = item.IndexOf(':');

				if (separatorIndex < 0) {
					throw new Exception($"Language code suffix is missing in '{item}'!");
				}

				string languageKey = item.Substring(0, separatorIndex);
				string value = item.Substring(separatorIndex + 1);
				resource.LocalizedStrings[languageKey] = value;
			}

			return resource;
		}

		/// <summary>
		/// Klonen
		/// </summary>
		public ZalridexLocalizationString Clone() {
			ZalridexLocalizationString clone = new ZalridexLocalizationString();

			foreach (var kvp in LocalizedStrings) {
				clone.LocalizedStrings[kvp.Key] = kvp.Value;
			}

			return clone;
		}
	}
}
