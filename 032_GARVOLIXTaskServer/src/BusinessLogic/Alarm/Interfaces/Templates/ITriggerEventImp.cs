using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Alarms;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.PresetTransfer;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Records;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Sound;

namespace GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Templates
{
    /// <summary>
    /// Triggers that record the channels of the alarm event.
    /// </summary>
    interface ITriggerRecordEventImp : ITriggerBaseImp<MarshalTriggerRecordEvent>
    {
    }

    /// <summary>
    /// Triggers that raise an alarm on the channels of the alarm event.
    /// </summary>
    interface ITriggerAlarmEventImp : ITriggerBaseImp<MarshalTriggerAlarmEvent>
    {
    }

    /// <summary>
    /// Triggers that play a sound.
    /// </summary>
    interface ITriggerPlaySoundImp : ITriggerBaseImp<MarshalTriggerPlaySound>
    {
    }

    /// <summary>
    /// Triggers that move the channels of the alarm event to a preset.
    /// </summary>
    interface ITriggerPresetTransferEventImp : ITriggerBaseImp<MarshalTriggerPresetTransferEvent>
    {
    }
}
