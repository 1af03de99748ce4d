/*
 * Preset-transfer trigger. It starts with an event source, preset transfer parameters and the
 * PresetTransferEvent kind, and its marshal is a MarshalTriggerPresetTransferEvent.
 */
using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.Client.Alarm.Templates.TriggerSource;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.PresetTransfer;

namespace GARVOLIX.Client.Alarm.Templates.PresetTransfer
{
    /// <summary>
    /// A trigger moving the event's cameras to a PTZ tour (MarshalTriggerPresetTransferEvent).
    /// </summary>
    public class clTriggerPresetTransferEvent : clTriggerBase
    {
        /// <summary>
        /// Each new trigger gets its own fresh source and parameter objects.
        /// </summary>
        public clTriggerPresetTransferEvent()
            : base(new clTriggerEventSource(), new clTriggerPresetTransferParameters(), TemplateTriggerType.PresetTransferEvent)
        {
        }

        protected override MarshalTriggerBase CreateMarshalTrigger()
        {
            // Returns a new, empty marshal of this trigger's type on every call.
            return new MarshalTriggerPresetTransferEvent();
        }
    }
}
