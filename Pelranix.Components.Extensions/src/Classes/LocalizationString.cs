/*
 * Holds one text per language code and picks the best match for a requested language, falling back
 * to a default language and then to any entry. Instances convert to and from a single string of
 * code:text pieces joined by the separator, which the type converter uses. Operations that
 * transform text build a new instance, while SetStringForLanguage changes the instance in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace Pelranix.Components.Extensions.Classes
{
    [TypeConverter(typeof(LocalizationStringTypeConverter))]
    public class LocalizationString : ICloneable
    {
        /// <summary>
        /// This is one shared instance, so any SetStringForLanguage call on it is seen by every
        /// user of Empty.
        /// </summary>
        public static readonly LocalizationString Empty = new LocalizationString();
        /// <summary>
        /// Static and writable: a change alters the fallback of every instance and the language
        /// that Create(string) writes.
        /// </summary>
        public static string DefaultLanguage = "en";

        public const string LanguagesSeparator = "||";
        public const char LanguageCodeSuffix = ':';

        public Dictionary<string, string> LocalizedStrings { get; private set; }

        /// <summary>
        /// True when there are no entries or every text is null or empty, so an instance holding
        /// only en with an empty text counts as empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if(LocalizedStrings.Count == 0) return true;
                return LocalizedStrings.Values.All(text => string.IsNullOrEmpty(text));
            }
        }

        public static bool IsNullOrEmpty(LocalizationString localizationString)
        {
            return localizationString == null || localizationString.IsEmpty;
        }

        public LocalizationString()
        {
            LocalizedStrings = new Dictionary<string, string>();
        }

        /// <summary>
        /// The order is the requested language, then DefaultLanguage, then the first entry in
        /// enumeration order, then the empty string. Example: with only de:"A" and DefaultLanguage
        /// "en", asking for "fr" returns "A".
        /// </summary>
        public string GetStringForLanguage(string language)
        {
            if (LocalizedStrings.ContainsKey(language)) return LocalizedStrings[language];
            if (LocalizedStrings.ContainsKey(DefaultLanguage)) return LocalizedStrings[DefaultLanguage];
            if (LocalizedStrings.Count > 0) return LocalizedStrings.First().Value;
            return string.Empty;
        }

        public void SetStringForLanguage(string language, string text)
        {
            if (LocalizedStrings.ContainsKey(language))
            {
                LocalizedStrings[language] = text;
            }
            else
            {
                LocalizedStrings.Add(language, text);
            }
        }

        /// <summary>
        /// Applies string.Replace to every language's text and returns a new instance; this
        /// instance is unchanged.
        /// </summary>
        public LocalizationString Replace(string oldValue, string newValue)
        {
            LocalizationString result = new LocalizationString();
            foreach(string key in LocalizedStrings.Keys)
            {
                string source = LocalizedStrings[key];
                result.LocalizedStrings.Add(key, source.Replace(oldValue, newValue));
            }
            return result;
        }

        public static LocalizationString Create(string defaultValue)
        {
            var value = new LocalizationString();
            value.LocalizedStrings.Add(DefaultLanguage, defaultValue);
            return value;
        }

        public static LocalizationString Create(string de, string en)
        {
            var value = new LocalizationString();
            value.LocalizedStrings.Add("de", de);
            value.LocalizedStrings.Add("en", en);
            return value;
        }

        /// <summary>
        /// Reads the ToString form. Empty pieces between separators are dropped, and each piece is
        /// split at its first colon, so "en:Time: 5" gives code "en" and text "Time: 5". A piece
        /// with no colon throws, and a repeated code throws ArgumentException from Dictionary.Add.
        /// A text containing the separator does not survive a round trip through ToString.
        /// </summary>
        public static LocalizationString Parse(string definition)
        {
            LocalizationString result = new LocalizationString();
            string[] languages = definition.Split(new string[] { LanguagesSeparator }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string language in languages)
            {
                int separatorIndex = language.IndexOf(LanguageCodeSuffix);
                if (separatorIndex < 0) throw new Exception(string.Format("Language code suffix is missing in '{0}'!", language));
                string languageCode = language.Substring(0, separatorIndex);
                string text = language.Substring(separatorIndex + 1);
                result.LocalizedStrings.Add(languageCode, text);
            }
            return result;
        }

        /// <summary>
        /// Every language's text is formatted with the same arguments; a placeholder index beyond
        /// them makes string.Format throw FormatException.
        /// </summary>
        public static LocalizationString Format(LocalizationString format, params object[] args)
        {
            LocalizationString formatted = new LocalizationString();
            foreach(string key in format.LocalizedStrings.Keys)
            {
                string source = format.LocalizedStrings[key];
                formatted.LocalizedStrings.Add(key, string.Format(source, args));
            }
            return formatted;
        }

        /// <summary>
        /// Each language of format takes the value's text for that same language, with its
        /// fallback. Example: with format en:"Hi {0}" and de:"Hallo {0}" and a value holding only
        /// en:"X", de gets "Hallo X" through the default language.
        /// </summary>
        public static LocalizationString Format(LocalizationString format, LocalizationString value)
        {
            LocalizationString formatted = new LocalizationString();
            foreach (string key in format.LocalizedStrings.Keys)
            {
                string source = format.LocalizedStrings[key];
                formatted.LocalizedStrings.Add(key, string.Format(source, value.GetStringForLanguage(key)));
            }
            return formatted;
        }

        /// <summary>
        /// Writes the entries in enumeration order as code, colon and text, with the separator
        /// between entries; an empty instance gives the empty string, which Parse turns back into
        /// an empty instance.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            bool first = true;
            foreach (string language in LocalizedStrings.Keys)
            {
                if (first) first = false; else builder.Append(LanguagesSeparator);
                builder.Append(language);
                builder.Append(LanguageCodeSuffix);
                builder.Append(LocalizedStrings[language]);
            }
            return builder.ToString();
        }

        public LocalizationString ToUpperInvariant()
        {
            LocalizationString result = new LocalizationString();
            foreach (string language in LocalizedStrings.Keys)
            {
                result.LocalizedStrings.Add(language, LocalizedStrings[language].ToUpperInvariant());
            }
            return result;
        }

        /// <summary>
        /// Copies the entries into a new dictionary, so later edits to either instance do not
        /// affect the other.
        /// </summary>
        public LocalizationString Clone()
        {
            LocalizationString clone = new LocalizationString();
            foreach(KeyValuePair<string, string> pair in LocalizedStrings)
            {
                clone.LocalizedStrings.Add(pair.Key, pair.Value);
            }
            return clone;
        }

        #region ICloneable

        object ICloneable.Clone()
        {
            LocalizationString clone = new LocalizationString();
            foreach (KeyValuePair<string, string> pair in LocalizedStrings)
            {
                clone.LocalizedStrings.Add(pair.Key, pair.Value);
            }
            return clone;
        }

        #endregion

        #region " Operators "

        /// <summary>
        /// Covers the union of both sides' languages, and each side uses its fallback for a
        /// language it lacks. Example with DefaultLanguage "en": A = en:"a", de:"b" and B = en:"c"
        /// give en:"ac" and de:"bc".
        /// </summary>
        public static LocalizationString operator +(LocalizationString stringA, LocalizationString stringB)
        {
            List<string> langs = new List<string>();
            langs.AddRange(stringA.LocalizedStrings.Keys);
            langs.AddRange(stringB.LocalizedStrings.Keys);

            LocalizationString result = new LocalizationString();
            foreach(string lang in langs.Distinct())
            {
                result.LocalizedStrings.Add(lang, stringA.GetStringForLanguage(lang) + stringB.GetStringForLanguage(lang));
            }

            return result;
        }

        /// <summary>
        /// Appends the text to every entry; an instance with no entries gives an empty result, so
        /// the appended text is lost.
        /// </summary>
        public static LocalizationString operator +(LocalizationString localizationString, string singleString)
        {
            LocalizationString result = new LocalizationString();

            foreach (string lang in localizationString.LocalizedStrings.Keys)
            {
                result.LocalizedStrings.Add(lang, localizationString.LocalizedStrings[lang] + singleString);
            }

            return result;
        }

        #endregion
    }
}
