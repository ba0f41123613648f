/*
 * Names the two directions a ruler can take: vertical or horizontal.
 */
namespace Pelranix.Components.Extensions.Code.Enums
{
    public enum RulerOrientationEnum
    {
        Vertical,
        Horizontal
    }
}
