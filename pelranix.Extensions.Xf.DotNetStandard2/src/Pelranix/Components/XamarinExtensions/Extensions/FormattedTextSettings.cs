/*
 * Options the parser reads while building spans: the spacer size after line breaks, whether
 * opening tags toggle, and whether spans copy the Label's Font.
 */
namespace Pelranix.Components.XamarinExtensions.Extensions
{
    public class FormattedTextSettings
    {
        public static FormattedTextSettings Default { get; private set; }

        static FormattedTextSettings()
        {
            Default = new FormattedTextSettings();
        }

        public double ParagraphMargin { get; set; }
        public bool ToggleOnOpeningTags { get; set; } = true;
        public bool UseFontInsteadOfFontFamily { get; set; }
    }
}
