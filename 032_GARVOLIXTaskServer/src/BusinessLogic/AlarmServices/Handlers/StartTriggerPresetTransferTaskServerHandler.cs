/*
 * Moves a PTZ camera to a preset when an alarm fires and raises a PresetTransferEvent. It returns
 * the rule and parameters as the result. It acts only on the server that owns the channel's
 * coupled device; on other servers it returns without setting a result.
 */
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Alarms;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.TaskServer.BusinessLogic.Ptz.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Core.Tasks.Events;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Handlers
{
    internal class StartTriggerPresetTransferTaskServerHandler : ServerTaskHandlerBase<StartTriggerPresetTransferTask>
    {
        /// <summary>
        /// Resolved once at construction; the container must already have IPtzImp registered.
        /// </summary>
        private readonly IPtzImp _ptzImp = IoCServiceServer.Instance.Get<IPtzImp>();

        public override void Execute(StartTriggerPresetTransferTask task)
        {
            MarshalTriggerPresetTransferParameters parameters = task.Parameter;
            if (parameters == null)
            {
                throw new BusinessLogicException(Resource.StartTriggerPresetTransferTaskServerHandler_NoOptionsFound);
            }

            MarshalChannel channel = task.Channel;
            if (channel == null)
            {
                throw new BusinessLogicException("channel is null");
            }

            // Parameters and the channel are validated on every server, but the rule is checked
            // only after this early return, so a missing rule goes unreported on other servers.
            if (!channel.CoupledDevice.Server.Equals(ServerNodeParameters.Instance.CurrentServer))
            {
                // Only on currentServer
                return;
            }

            MarshalAlarmRule alarmRule = task.StartTriggerInfo.AlarmRule;
            ExceptionHelper.ThrowIfArgumentIsNull(alarmRule);

            // The camera is moved before the event is raised, so listeners see the event after the
            // go-to-preset call has returned. SelectedPtzTourNumber is used as the preset number.
            _ptzImp.PtzGoToPreset(channel.Guid, parameters.SelectedPtzTourNumber);

            EventHolder.Instance.RaiseEvent(new PresetTransferEvent(channel, alarmRule, parameters, task.StartTriggerInfo.Date, true));

            task.Result = new BpResultData(new StartTriggerPresetTransferTaskResult(alarmRule, parameters));
        }
    }
}
