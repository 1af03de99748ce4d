/*
 * Raises a PlaySoundEvent with the task's preset number and parameters and returns an empty
 * result.
 */
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Alarms;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Core.Tasks.Events;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Handlers
{
    public class StartTriggerPlaySoundTaskHandler : ServerTaskHandlerBase<StartTriggerPlaySoundTask>
    {
        public override void Execute(StartTriggerPlaySoundTask task)
        {
            // Only the parameters are null-checked; the preset number is passed through without
            // any range check.
            var presetNumber = task.PresetNumber;
            var parameters = task.Parameter;
            ExceptionHelper.ThrowIfArgumentIsNull(parameters);

            EventHolder.Instance.RaiseEvent(new PlaySoundEvent(presetNumber, parameters));
            task.Result = new BpResultData(new StartTriggerPlaySoundTaskResult());
        }
    }
}
