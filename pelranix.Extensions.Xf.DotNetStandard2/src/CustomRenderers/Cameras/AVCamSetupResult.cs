/*
 * Outcomes of a camera setup: success, missing authorization, or a failed session configuration.
 */
namespace Pelranix.Components.Extensions.CustomRenderers.Cameras
{
    public enum AVCamSetupResult : int
    {
        Success,
        CameraNotAuthorized,
        SessionConfigurationFailed
    }
}
