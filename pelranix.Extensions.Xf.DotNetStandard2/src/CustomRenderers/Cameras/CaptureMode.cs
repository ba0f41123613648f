/*
 * Chooses between still photo capture and movie recording, stored as int values.
 */
namespace Pelranix.Components.Extensions.CustomRenderers.Cameras
{
    public enum CaptureMode : int
    {
        Photo,
        Movie
    }
}
