/*
 * String helpers: case-insensitive literal replacement built on Regex, whitespace tidying,
 * substrings that clamp their bounds, replacement of [br] markers, spacing out and recasing of
 * text, and int parsing that returns null or a default instead of throwing.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Pelranix.Components.Extensions.Extensions
{
    public static class StringExtensions
    {
        public static string ReplaceCaseInsensitive(this string source, string oldValue, string newValue)
        {
            // Escape makes oldValue match literally, so "." or "[" match only themselves; newValue
            // is still a regex replacement string, so "$" sequences in it act as substitutions. An
            // empty oldValue matches at every position.
            return Regex.Replace(source, Regex.Escape(oldValue), newValue, RegexOptions.IgnoreCase);
        }

        public static string TrimInner(this string source)
        {
            // Only the exact Environment.NewLine sequence is removed, and with no space in its
            // place, so "a" + NewLine + "b" becomes "ab"; the ends are trimmed before the scan.
            StringBuilder stringBuilder = new StringBuilder(source.Replace(System.Environment.NewLine, "").Trim());
            bool previousIsSpace = false;
            // The loop walks backwards so that Remove does not shift characters still to be
            // visited; a space next to another space is removed, so "a   b" becomes "a b". Only '
            // ' counts, and tabs are kept.
            for (int i = stringBuilder.Length - 1; i >= 0; i--)
            {
                // single out and remove adjacent double spaces
                bool isSpace = stringBuilder[i] == ' ';

                if (previousIsSpace && isSpace)
                {
                    stringBuilder.Remove(i, 1);
                }

                previousIsSpace = isSpace;
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Forwards to SecureSubstring and clamps the same way.
        /// </summary>
        public static string SubstringSecure(this string source, int startIndex, int length = int.MaxValue)
        {
            return SecureSubstring(source, startIndex, length);
        }

        /// <summary>
        /// A saver string.Substring
        /// </summary>
        public static string SecureSubstring(this string source, int startIndex, int length = int.MaxValue)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            if (startIndex < 0)
                throw new ArgumentOutOfRangeException(string.Format("startIndex = {0} is not a valid value. startIndex must be 0 or positive!", startIndex));

            // A start past the end is clamped to the length, and length is clamped to the
            // characters that remain, with zero or a negative length giving "":
            // "Hello".SecureSubstring(3, 10) gives "lo", and SecureSubstring(9) gives "".
            startIndex = Math.Min(startIndex, source.Length);

            if (length > 0)
                length = Math.Min(length, (source.Length - startIndex));
            else
                length = 0;

            return source.Substring(startIndex, length);
        }

        /// <summary>
        /// New implementiert String erweiterung: Entfernt Zeilenumbrüche im Text
        /// </summary>
        public static string RemoveLineBreaks(this string text)
        {
            // The literal markers [br] and [br/] become spaces whatever their case, while real
            // newline characters stay; null input gives null.
            if (text != null)
            {
                text = text.ReplaceCaseInsensitive("[br]", " ");
                text = text.ReplaceCaseInsensitive("[br/]", " ");
                return text;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// New implemented String extension to spread a string e.g. "Hallo" --> "H a l l o"
        /// </summary>
        public static string ToSpacedOut(this string text)
        {
            // Empty input returns at once, because Substring(0, -1) below would throw; null input
            // throws NullReferenceException here.
            if (text.Length == 0)
                return string.Empty;

            StringBuilder sb = new StringBuilder();
            foreach (char item in text)
            {
                sb.Append(item);
                sb.Append(" ");
            }
            string result = sb.ToString();
            // Drops the one trailing space added after the last character: "ab" builds "a b " and
            // returns "a b".
            return result.Substring(0, result.Length - 1);
        }

        /// <summary>
        /// New implemented String extension: Converts "my NAME" into "My Name"
        /// </summary>
        public static string RecaseName(this string name)
        {
            StringBuilder sb = new StringBuilder();

            bool nextIsUpper = true;
            // Only ' ' starts a new word, so "my NAME" gives "My Name" but "anne-MARIE" gives
            // "Anne-marie"; the case changes use the current culture.
            for (int index = 0; index < name.Length; index++)
            {
                if (name[index] == ' ')
                {
                    nextIsUpper = true;
                    sb.Append(name[index]);
                }
                else
                {
                    if (nextIsUpper)
                    {
                        nextIsUpper = false;
                        sb.Append(name[index].ToString().ToUpper());
                    }
                    else
                    {
                        sb.Append(name[index].ToString().ToLower());
                    }
                }
            }

            return sb.ToString();
        }

        public static bool IsNullOrWhiteSpace(this string text)
        {
            return string.IsNullOrWhiteSpace(text);
        }

        public static bool IsNotNullOrWhiteSpace(this string text)
        {
            return !string.IsNullOrWhiteSpace(text);
        }

        public static int? TryParseInt(this string text)
        {
            int parsedInt;
            // Null, empty, non-numeric or out-of-range text such as "99999999999" fails to parse
            // and gives null.
            if (int.TryParse(text, out parsedInt))
                return parsedInt;
            else
                return null;
        }

        public static int TryParseInt(this string text, int defaultValue)
        {
            // Parses the same way as the nullable overload, but returns defaultValue when parsing
            // fails.
            int parsedInt;
            if (int.TryParse(text, out parsedInt))
                return parsedInt;
            else
                return defaultValue;
        }
    }
}
