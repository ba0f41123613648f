namespace Bravelio.Applications.Zalridex.Code.Enumerations
{
    /// <summary>
    /// Device Types
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// Default value, so an unset device type reads as Unknown.
        /// </summary>
        Unknown,
        LowBro
    }
}
