/*
 * Checks that the task names a surveillance grid and carries window parameters. It then raises an
 * OpenWindowEvent with both and returns a result naming the grid. Nothing is stored for a later
 * stop step.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Alarms;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Core.Tasks.Events;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Handlers
{
    internal class StartTriggerOpenWindowTaskHandler : ServerTaskHandlerBase<StartTriggerOpenWindowTask>
    {
        public override void Execute(StartTriggerOpenWindowTask task)
        {
            MarshalSurvGrid survGrid = task.SurvGrid;
            ExceptionHelper.ThrowIfArgumentIsNull(survGrid);
            MarshalTriggerWindowParameters parameters = task.Parameter;
            ExceptionHelper.ThrowIfArgumentIsNull(parameters);

            // The event is raised before the result is set; if raising throws, the task gets no
            // result.
            EventHolder.Instance.RaiseEvent(new OpenWindowEvent(survGrid, parameters));

            task.Result = new BpResultData(new StartTriggerOpenWindowTaskResult(survGrid));
        }
    }
}
