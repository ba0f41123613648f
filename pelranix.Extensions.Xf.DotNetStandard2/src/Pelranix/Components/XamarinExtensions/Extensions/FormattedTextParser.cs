/*
 * Turns text with bracket tags into a FormattedString for a given Label. Parse walks the text,
 * cutting off the plain text before each '[' and reading up to the next ']' as a tag. Recognised
 * tags switch the bold, italic and underline flags, and every piece of text becomes a Span styled
 * from the Label's font and the current flags. Underline is not a FontAttributes value, so it is
 * recorded as character ranges that depend on a running position kept in step with each span's
 * text. Settings and Label must be set before Parse.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Pelranix.Components.XamarinExtensions.Extensions
{
    public class FormattedTextParser
    {
        private const char ConstTagOpeningChar = '[';
        private const char ConstTagClosingChar = ']';

        /// <summary>
        /// Static, so shared by every parser: maps a Label's FontFamily to the family used for bold
        /// spans, and is read only when UseFontInsteadOfFontFamily is off.
        /// </summary>
        public static Dictionary<string, string> DictBoldFontMatcher = new Dictionary<string, string>();

        private FormattedString m_Result;
        /// <summary>
        /// Offset into the combined text of all spans so far, from which underline ranges are
        /// measured.
        /// </summary>
        private int m_ResultTextCurrentPosition;
        private string m_RemainingText;

        private bool m_IsBold;
        private bool m_IsItalic;
        private bool m_IsUnderline;

        public FormattedTextSettings Settings { get; set; }

        public Label Label { get; set; }

        /// <summary>
        /// Holds only bold and italic, because underline is tracked as ranges instead.
        /// </summary>
        private FontAttributes CurrentAttributes
        {
            get
            {
                var attributes = FontAttributes.None;
                if (m_IsBold)
                {
                    attributes |= FontAttributes.Bold;
                }

                if (m_IsItalic)
                {
                    attributes |= FontAttributes.Italic;
                }

                return attributes;
            }
        }

        public FormattedString Parse(string formattedText)
        {
            if (Settings == null)
                throw new InvalidOperationException("Set Settings first!");

            if (Label == null)
                throw new InvalidOperationException("Set Label first!");

            // Flags and position start fresh on each call, so styling from an earlier text does
            // not carry over.
            m_RemainingText = formattedText;
            m_Result = new FormattedString();
            m_IsBold = false;
            m_IsUnderline = false;
            m_IsItalic = false;
            m_ResultTextCurrentPosition = 0;

            int tagIndex;
            // Example: "[b]x" first adds an empty span for the text before the tag, then "x" in
            // bold.
            while ((tagIndex = m_RemainingText.IndexOf(ConstTagOpeningChar)) >= 0)
            {
                ReadAndAddTextUpTo(tagIndex);
                string tag = ReadTag();
                // Unknown tags, and a '[' with no later ']', stay in the output as literal text in
                // their original case.
                if (!TryParseTag(tag))
                    AddText(tag);
            }

            // The text after the last tag is always added, even when it is empty.
            AddText(m_RemainingText);

            return m_Result;
        }

        private void ReadAndAddTextUpTo(int tagIndex)
        {
            AddText(m_RemainingText.Substring(0, tagIndex));
            m_RemainingText = m_RemainingText.Substring(tagIndex);
        }

		/// <summary>
		/// Underline ranges gathered by AddText, which SetFormattedText copies onto a LabelEx.
		/// </summary>
		public Pelranix.Components.Extensions.Xf.CustomRenderers.SpanExtendedAttributeCollection ExtendedAttributes { get; private set; } = new Pelranix.Components.Extensions.Xf.CustomRenderers.SpanExtendedAttributeCollection();

		private void AddText(string text)
        {
            Span span = new Span();

            // In Font mode the span takes the Label's whole Font with the current attributes;
            // otherwise family, size and attributes are copied separately.
            if (Settings.UseFontInsteadOfFontFamily)
            {
                span.Font = Label.Font.WithAttributes(CurrentAttributes);
            }
            else
            {
                span.FontFamily = Label.FontFamily;
                span.FontSize = Label.FontSize;
                span.FontAttributes = CurrentAttributes;

                // A bold span whose Label family has an entry in the matcher takes the mapped
                // family, and its bold attribute stays set.
                if (Label != null && !string.IsNullOrWhiteSpace(Label.FontFamily)
                    && (CurrentAttributes & FontAttributes.Bold) == FontAttributes.Bold
                    && DictBoldFontMatcher.ContainsKey(Label.FontFamily))
                {
                    span.FontFamily = DictBoldFontMatcher[Label.FontFamily];
                }
            }

            span.Text = text;

            // Example: in "x[u]yz[/u]" the position is 1 when "yz" arrives, so the range runs from
            // Start 1 to End 3, with End one past the last character.
            if (m_IsUnderline)
            {
                ExtendedAttributes.Ranges.Add(new Pelranix.Components.Extensions.Xf.CustomRenderers.SpanRange()
                {
                    Start = m_ResultTextCurrentPosition,
                    End = m_ResultTextCurrentPosition + text.Length,
                    Attributes = Pelranix.Components.Extensions.Xf.CustomRenderers.SpanExtendedAttributes.Underline
                });
            }

            // The position counts the text passed through AddText; AddParagraph adds its spacer
            // span's length, so later ranges point at their own characters.
            m_ResultTextCurrentPosition += text.Length;

            m_Result.Spans.Add(span);
        }

        private string ReadTag()
        {
            // The first ']' ends the tag, and the returned tag keeps both brackets.
            int tagEndIndex = m_RemainingText.IndexOf(ConstTagClosingChar);
            if (tagEndIndex < 0)
            {
                string remainingText = m_RemainingText;
                m_RemainingText = string.Empty;
                return remainingText;
            }
            else
            {
                string tag = m_RemainingText.Substring(0, tagEndIndex + 1);
                m_RemainingText = m_RemainingText.Substring(tagEndIndex + 1);
                return tag;
            }
        }

        private bool TryParseTag(string tag)
        {
            // Matching ignores case and every space, so "[ B ]" and "[br /]" both count as tags.
            tag = tag.ToLower();
            tag = tag.Replace(" ", "");

            switch (tag)
            {
                case "[b]":
                    EnableOrToggleBold();
                    return true;
                case "[/b]":
                    DisableBold();
                    return true;
                case "[u]":
                    EnableOrToggleUnderline();
                    return true;
                case "[/u]":
                    DisableUnderline();
                    return true;
                case "[i]":
                    EnableOrToggleItalic();
                    return true;
                case "[/i]":
                    DisableItalic();
                    return true;
                case "[br]":
                case "[br/]":
                    AddParagraph();
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// When ToggleOnOpeningTags is set, a second opening tag turns the style off again; closing
        /// tags always clear it.
        /// </summary>
        private void EnableOrToggleBold()
        {
            if (Settings.ToggleOnOpeningTags)
                m_IsBold = !m_IsBold;
            else
                m_IsBold = true;
        }

        private void DisableBold()
        {
            m_IsBold = false;
        }

        private void EnableOrToggleUnderline()
        {
            if (Settings.ToggleOnOpeningTags)
                m_IsUnderline = !m_IsUnderline;
            else
                m_IsUnderline = true;
        }

        private void DisableUnderline()
        {
            m_IsUnderline = false;
        }


        private void EnableOrToggleItalic()
        {
            if (Settings.ToggleOnOpeningTags)
                m_IsItalic = !m_IsItalic;
            else
                m_IsItalic = true;
        }

        private void DisableItalic()
        {
            m_IsItalic = false;
        }

        private void AddParagraph()
        {
            AddText(Environment.NewLine);

            // A positive margin adds a spacer line whose font size is the margin. The spacer
            // bypasses AddText, so its length (one space plus a newline) is added to the position
            // here.
            if (Settings.ParagraphMargin > 0)
            {
                m_Result.Spans.Add(new Span { FontSize = Settings.ParagraphMargin, FontFamily = Label.FontFamily, Text = " " + Environment.NewLine });
                m_ResultTextCurrentPosition += 1 + Environment.NewLine.Length;
            }
        }
    }
}
