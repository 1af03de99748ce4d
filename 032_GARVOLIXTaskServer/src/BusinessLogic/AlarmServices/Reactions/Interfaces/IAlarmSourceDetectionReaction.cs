/*
 * Binds the reaction base to detection sources and adds a device-scoped stop, the same addition
 * the input reaction declares.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Reactions.Interfaces
{
    interface IAlarmSourceDetectionReaction : IAlarmSourceReactionBase<MarshalAlarmSourceDetection>
    {
        void StopForDevice(MarshalDevice device);
    }
}
