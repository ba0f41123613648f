/*
 * Ordered list of character ranges, each with attributes, queried by position.
 */
using System.Collections.Generic;

namespace Pelranix.Components.Extensions.Xf.CustomRenderers
{
  public class SpanExtendedAttributeCollection
  {

    public List<SpanRange> Ranges { get; private set; }

    public SpanExtendedAttributeCollection()
    {
      Ranges = new List<SpanRange>();
    }

    /// <summary>
    /// Ranges are half-open, so Start 2 and End 5 cover positions 2, 3 and 4. The first matching
    /// range in list order wins, and no match returns None.
    /// </summary>
    public SpanExtendedAttributes GetAttributeAtPosition(int pos)
    {

      foreach (SpanRange _tmpRange in Ranges)
      {

        if (_tmpRange.Start <= pos &&
              _tmpRange.End > pos)
        {

          return _tmpRange.Attributes;

        }

      }

      return SpanExtendedAttributes.None;

    }

  }

}
