namespace Bravelio.Applications.Zalridex.Code.Interfaces
{
    /// <summary>
    /// The services available throughout the app.
    /// </summary>
    public interface IZalridexServices
    {
        /// <summary>
        /// Gives access to the device manager.
        /// </summary>
        ZalridexDeviceManager GetZalridexDeviceManager();
    }
}
