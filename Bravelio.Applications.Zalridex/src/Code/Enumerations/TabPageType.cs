/*
 * Tab page kinds; Unknown is zero, so it is the default.
 */
namespace Bravelio.Applications.Zalridex.Code.Enumerations
{
    public enum TabPageType
    {
        Unknown,
        Overview,
        Details,
        Alarm,
        ScheduledAction,
        Texts,
        Communikation
    }
}
