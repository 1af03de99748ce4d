/*
 * Raises a start AlarmEvent for an alarm rule on the server that owns the channel's coupled
 * device. It stores the rule and that server as the task result. The stop handler later uses the
 * same pair to raise the matching AlarmEvent with its flag set to false.
 */
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Alarms;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Core.Tasks.Events;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Handlers
{
    internal class StartTriggerAlarmTaskServerHandler : ServerTaskHandlerBase<StartTriggerAlarmTask>
    {
        public override void Execute(StartTriggerAlarmTask task)
        {
            MarshalChannel channel = task.Channel;
            // A missing channel is reported as a BusinessLogicException; missing parameters or a
            // missing rule go through ExceptionHelper instead.
            if (channel == null)
            {
                throw new BusinessLogicException(Resource.StartTriggerAlarmTaskServerHandler_ChannelNotSpecified);
            }

            MarshalTriggerWindowParameters parameters = task.Parameter;
            ExceptionHelper.ThrowIfArgumentIsNull(parameters);

            MarshalAlarmRule alarmRule = task.StartTriggerInfo.AlarmRule;
            ExceptionHelper.ThrowIfArgumentIsNull(alarmRule);

            // True marks the alarm as started. Unlike the record and preset handlers, there is no
            // current-server check, so the event is raised on whichever server executes the task.
            EventHolder.Instance.RaiseEvent(new AlarmEvent(channel.CoupledDevice.Server, alarmRule, parameters, task.StartTriggerInfo.Date, true));

            task.Result = new BpResultData(new StartTriggerAlarmTaskResult(alarmRule, channel.CoupledDevice.Server));
        }
    }
}
