/*
 * Declares a three-value enum; an unassigned field defaults to Schedule, which is 0.
 */
namespace GARVOLIX.ViewModels.ConfigArchiveSystem
{
    public enum ScheduleType
    {
        Schedule,
        Continuous,
        Stop
    }
}
