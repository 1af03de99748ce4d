/*
 * Binds the reaction base to input sources and adds StopForDevice, which takes one MarshalDevice,
 * matching the detection reaction.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Sources;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.TaskServer.BusinessLogic.AlarmServices.Reactions.Interfaces
{
    interface IAlarmSourceInputReaction : IAlarmSourceReactionBase<MarshalAlarmSourceInput>
    {
        void StopForDevice(MarshalDevice device);
    }
}
