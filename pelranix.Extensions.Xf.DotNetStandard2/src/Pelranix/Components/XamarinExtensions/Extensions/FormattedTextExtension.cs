using System;
using System.Collections.Generic;
using Pelranix.Components.Extensions.Xf.CustomRenderers;
using Xamarin.Forms;

namespace Pelranix.Components.XamarinExtensions.Extensions
{
    /// <summary>
    /// Extension entry point that fills a label with spans parsed from bracket markup.
    /// </summary>
    public static class FormattedTextExtension
    {
        /// <summary>
        /// Throws on a null label or text; a null settings argument falls back to a fresh default
        /// instance.
        /// </summary>
        public static void SetFormattedText(this Label label, string text, FormattedTextSettings settings = null)
        {
            if (label == null)
                throw new ArgumentNullException(nameof(label));

            if (text == null)
                throw new ArgumentNullException(nameof(text));

            if (settings == null)
                settings = new FormattedTextSettings();

            FormattedTextParser parser = new FormattedTextParser { Label = label, Settings = settings };
            label.FormattedText = parser.Parse(text);

            // Underline ranges reach only a LabelEx; on a plain Label underline tags change
            // nothing. The ranges of the earlier text are replaced by those of this one.
            var labelEx = label as LabelEx;
            if (labelEx != null)
            {
                labelEx.ExtendedAttributes.Ranges.Clear();
                labelEx.ExtendedAttributes.Ranges.AddRange(parser.ExtendedAttributes.Ranges);
            }
        }
    }
}
