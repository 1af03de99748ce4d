using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Schedules.Interfaces
{
    /// <summary>
    /// Recording schedules and the channels that use them.
    /// </summary>
    internal interface IScheduleImp : IScheduleFacade
    {
    }
}
