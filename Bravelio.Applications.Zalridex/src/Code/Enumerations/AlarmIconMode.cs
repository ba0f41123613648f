namespace Bravelio.Applications.Zalridex.Code.Enumerations
{
    /// <summary>
    /// Definiert wie das Alarm-Icon unten links am Deviceconnection View angezeigt wird
    /// </summary>
    public enum AlarmIconMode
    {
        /// <summary>
        /// Default value of the enum, so an unset mode reads as Unknown.
        /// </summary>
        Unknown,
        Inactive,
        Active,
        Flashing
    }
}
