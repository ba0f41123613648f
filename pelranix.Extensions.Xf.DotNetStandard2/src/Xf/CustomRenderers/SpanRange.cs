/*
 * Span of character positions with attributes; GetAttributeAtPosition treats Start as inclusive
 * and End as exclusive.
 */
namespace Pelranix.Components.Extensions.Xf.CustomRenderers
{
  public class SpanRange
  {

    #region Start

    public int Start { get; set; }

    #endregion Start

    #region End

    public int End { get; set; }

    #endregion End

    #region Attributes

    public SpanExtendedAttributes Attributes { get; set; }

    #endregion Attributes

  }
}
