/*
 * Live photo switch whose default value, zero, is On rather than Off.
 */
namespace Pelranix.Components.Extensions.CustomRenderers.Cameras
{
    public enum LivePhotoMode : int
    {
        On,
        Off
    }
}
