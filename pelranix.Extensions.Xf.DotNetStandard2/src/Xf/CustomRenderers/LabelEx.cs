/*
 * Label subclass that remembers the last text and settings passed to SetFormattedText, so that
 * RefreshUi can apply them again. It also exposes bindable font-family, letter-spacing and
 * line-spacing values, plus a per-label collection of attribute ranges over character positions.
 */
using Pelranix.Components.XamarinExtensions.Extensions;
using Xamarin.Forms;

namespace Pelranix.Components.Extensions.Xf.CustomRenderers
{
  public class LabelEx : Label
  {

    /// <summary>
    /// Last text given to SetFormattedText. It is kept even when null, so RefreshUi repeats exactly
    /// that call.
    /// </summary>
    string m_Text;
    /// <summary>
    /// Settings from the last SetFormattedText call; null is allowed and is passed through
    /// unchanged.
    /// </summary>
    FormattedTextSettings m_FormattedTextSettings;
    #region FontFamilyEngine

    /// <summary>
    /// String property that defaults to empty and binds two-way by default.
    /// </summary>
    public static readonly BindableProperty FontFamilyPelranixExtProperty = BindableProperty.Create("FontFamilyPelranixExt", typeof(string), typeof(LabelEx), string.Empty, BindingMode.TwoWay, null, FontFamilyPelranixExtPropertyChanged);

    static void FontFamilyPelranixExtPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
      if (bindable is LabelEx control)
      {
        // tmp_NewValue wird nicht gebraucht
        string tmp_NewValue = (string)newValue;

        // tmp_OldValue wird nicht gebraucht
        string tmp_OldValue = (string)oldValue;

      }
    }

    public string FontFamilyPelranixExt
    {
      get { return (string)GetValue(FontFamilyPelranixExtProperty); }
      set { SetValue(FontFamilyPelranixExtProperty, value); }
    }


    #endregion FontFamilyEngine

    #region LetterSpacing

    /// <summary>
    /// Defaults to 0.0 and binds two-way by default.
    /// </summary>
    public static readonly BindableProperty LetterSpacingProperty = BindableProperty.Create("LetterSpacing", typeof(double), typeof(LabelEx), 0.0, BindingMode.TwoWay, null, LetterSpacingPropertyChanged);

    static void LetterSpacingPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
      if (bindable is LabelEx control)
      {

        // tmp_NewValue wird nicht gebraucht
        double tmp_NewValue = (double)newValue;

        // tmp_OldValue wird nicht gebraucht
        double tmp_OldValue = (double)oldValue;


      }
    }

    public double LetterSpacing
    {
      get { return (double)GetValue(LetterSpacingProperty); }
      set { SetValue(LetterSpacingProperty, value); }
    }
    #endregion LetterSpacing

    #region LineSpacing

    /// <summary>
    /// Defaults to 1.0 and binds two-way by default.
    /// </summary>
    public static readonly BindableProperty LineSpacingProperty = BindableProperty.Create("LineSpacing", typeof(double), typeof(LabelEx), 1.0, BindingMode.TwoWay, null, LineSpacingPropertyChanged);

    static void LineSpacingPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
      if (bindable is LabelEx control)
      {

        // tmp_NewValue wird nicht gebraucht
        double tmp_NewValue = (double)newValue;

        // tmp_OldValue wird nicht gebraucht
        double tmp_OldValue = (double)oldValue;

      }
    }

    public double LineSpacing
    {
      get { return (double)GetValue(LineSpacingProperty); }
      set { SetValue(LineSpacingProperty, value); }
    }
    #endregion LineSpacing

    #region Ranges

    /// <summary>
    /// Created once per label in the constructor; the private setter means callers edit its Ranges
    /// instead of replacing it.
    /// </summary>
    public SpanExtendedAttributeCollection ExtendedAttributes { get; private set; }

    #endregion Ranges

    public LabelEx()
    {
      ExtendedAttributes = new SpanExtendedAttributeCollection();
    }

    /// <summary>
    /// The arguments are stored before the null check. A null text therefore clears what RefreshUi
    /// will replay, but leaves the label's current content untouched.
    /// </summary>
    public void SetFormattedText(string text, FormattedTextSettings settings = null)
    {
      this.m_Text = text;
      this.m_FormattedTextSettings = settings;

      if (text == null)
      {
        return;
      }

      FormattedTextExtension.SetFormattedText(this, text, settings);
    }

    /// <summary>
    /// Runs SetFormattedText again with the stored arguments. If SetFormattedText was never called,
    /// the stored text is null and nothing happens.
    /// </summary>
    public void RefreshUi()
    {

      this.SetFormattedText(this.m_Text, this.m_FormattedTextSettings);

    }

  }

}
