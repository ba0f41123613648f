/*
 * Flash settings stored as long, with explicit values 0, 1 and 2.
 */
namespace Pelranix.Components.Extensions.CustomRenderers.Cameras
{
    public enum CaptureFlashMode : long
    {
        Off = 0,
        On = 1,
        Auto = 2
    }
}
