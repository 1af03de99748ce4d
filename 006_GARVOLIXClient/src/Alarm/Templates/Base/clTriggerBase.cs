using System;
using GARVOLIX.Client.Alarm.Templates.Alarms;
using GARVOLIX.Client.Alarm.Templates.OpenWindows;
using GARVOLIX.Client.Alarm.Templates.PresetTransfer;
using GARVOLIX.Client.Alarm.Templates.Records;
using GARVOLIX.Client.Alarm.Templates.Sound;
using GARVOLIX.Client.Alarm.Templates.TriggerParameters;
using GARVOLIX.Client.Alarm.Templates.TriggerSource;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Alarms;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.OpenWindows;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.PresetTransfer;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Records;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Sound;

namespace GARVOLIX.Client.Alarm.Templates.Base
{
    /// <summary>
    /// The client's face of a template's trigger (MarshalTriggerBase): what it acts on (its source)
    /// and how (its parameters). Each kind fixes the kinds of its source and parameters.
    /// </summary>
    public abstract class clTriggerBase : clObject
    {
        protected clTriggerBase(clTriggerSourceBase source, clTriggerParametersBase parameters, TemplateTriggerType type)
        {
            Source = source;
            Parameters = parameters;
            Type = type;
        }

        public Guid TemplateGuid { get; set; }

        public TemplateTriggerType Type { get; set; }

        public clTriggerSourceBase Source { get; set; }

        public clTriggerParametersBase Parameters { get; set; }

        /// <summary>
        /// The parameters as the given kind; null when the trigger has another kind.
        /// </summary>
        public T GetParameters<T>() where T : clTriggerParametersBase
        {
            return Parameters as T;
        }

        /// <summary>
        /// A new marshal of this trigger's kind (CreateMarshal sets its type).
        /// </summary>
        protected abstract MarshalTriggerBase CreateMarshalTrigger();

        public MarshalTriggerBase CreateMarshal(Guid templateGuid)
        {
            var mTrigger = CreateMarshalTrigger();
            mTrigger.Guid = Guid;
            mTrigger.IsCreated = IsCreated;
            mTrigger.IsEdited = IsEdited;
            mTrigger.IsDeleted = IsDeleted;
            mTrigger.TemplateGuid = templateGuid;
            // The template validator picks each trigger's check by its type.
            mTrigger.Type = Type;
            Source.FillMarshal(mTrigger.Source);
            Parameters.FillMarshal(mTrigger.Parameters);
            return mTrigger;
        }

        private void Update(MarshalTriggerBase mTrigger)
        {
            Guid = mTrigger.Guid;
            IsCreated = mTrigger.IsCreated;
            IsEdited = mTrigger.IsEdited;
            IsDeleted = mTrigger.IsDeleted;
            TemplateGuid = mTrigger.TemplateGuid;
            if (mTrigger.Source != null)
            {
                Source.Update(mTrigger.Source);
            }
            if (mTrigger.Parameters != null)
            {
                Parameters.Update(mTrigger.Parameters);
            }
        }

        /// <summary>
        /// The client face matching the marshal's kind; null for a kind the client does not know.
        /// </summary>
        public static clTriggerBase Create(MarshalTriggerBase mTrigger)
        {
            clTriggerBase trigger = null;
            if (mTrigger is MarshalTriggerAlarmChannel) trigger = new clTriggerAlarmChannel();
            else if (mTrigger is MarshalTriggerAlarmEvent) trigger = new clTriggerAlarmEvent();
            else if (mTrigger is MarshalTriggerRecordChannel) trigger = new clTriggerRecordChannel();
            else if (mTrigger is MarshalTriggerRecordEvent) trigger = new clTriggerRecordEvent();
            else if (mTrigger is MarshalTriggerPresetTransferChannel) trigger = new clTriggerPresetTransferChannel();
            else if (mTrigger is MarshalTriggerPresetTransferEvent) trigger = new clTriggerPresetTransferEvent();
            else if (mTrigger is MarshalTriggerOpenWindow) trigger = new clTriggerOpenWindow();
            else if (mTrigger is MarshalTriggerPlaySound) trigger = new clTriggerPlaySound();
            if (trigger != null)
            {
                trigger.Update(mTrigger);
            }
            return trigger;
        }
    }
}
