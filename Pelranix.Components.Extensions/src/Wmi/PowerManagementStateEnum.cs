/*
 * Power management states with explicit integer values; Unknown is -1, below every other member.
 */
namespace Pelranix.Components.Extensions.Wmi
{
    public enum PowerManagementStateEnum
    {
        Unknown = -1,
        EnteringSuspend = 4,
        ResumeFromSuspend = 7,
        PowerStatusChange = 10,
        OemEvent = 11,
        ResumeAutomatic = 18,
    }
}
