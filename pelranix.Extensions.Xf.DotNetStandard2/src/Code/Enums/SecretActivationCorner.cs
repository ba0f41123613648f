/*
 * Names the four screen corners, listed clockwise starting from the top left.
 */
namespace Pelranix.Components.Extensions.Code.Enums
{
    public enum SecretActivationCorner
    {
        TopLeft,
        TopRight,
        BottomRight,
        BottomLeft
    }
}
