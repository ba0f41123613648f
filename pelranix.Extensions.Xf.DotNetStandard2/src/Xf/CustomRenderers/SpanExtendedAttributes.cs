/*
 * Bit flags for span text decoration, so Underline | StrikeThru combines to 3.
 */
using System;

namespace Pelranix.Components.Extensions.Xf.CustomRenderers
{
    [Flags]
    public enum SpanExtendedAttributes
    {
        None=0,
        Underline=1,
        StrikeThru=2
    }
}
