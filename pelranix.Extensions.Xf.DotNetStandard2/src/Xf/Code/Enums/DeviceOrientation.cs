/*
 * Two device orientations, portrait or landscape; Portrait is the default value.
 */
namespace Pelranix.Components.Extensions.Xf.Code.Enums
{
    public enum DeviceOrientation
    {
        Portrait,
        Landscape
    }
}
