using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Alarms;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.OpenWindows;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.PresetTransfer;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Records;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Sound;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerSource;

namespace GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.Base
{
    /// <summary>
    /// A trigger of an alarm template: what it acts on (Source) and how (Parameters). Each trigger
    /// kind fixes the types of both in its constructor; callers cast them to the concrete types.
    /// Each trigger kind must be listed here as a KnownType to be accepted where this base type is
    /// declared.
    /// </summary>
    [Serializable]
    [KnownType(typeof(MarshalTriggerAlarmChannel))]
    [KnownType(typeof(MarshalTriggerAlarmEvent))]
    [KnownType(typeof(MarshalTriggerOpenWindow))]
    [KnownType(typeof(MarshalTriggerRecordChannel))]
    [KnownType(typeof(MarshalTriggerRecordEvent))]
    [KnownType(typeof(MarshalTriggerPlaySound))]
    [KnownType(typeof(MarshalTriggerPresetTransferChannel))]
    [KnownType(typeof(MarshalTriggerPresetTransferEvent))]
    public abstract class MarshalTriggerBase : MarshalObject
    {
        private Guid _templateGuid;
        private TemplateTriggerType _type;
        private MarshalTriggerSourceBase _source;
        private MarshalTriggerParametersBase _parameters;

        protected MarshalTriggerBase(MarshalTriggerSourceBase source, MarshalTriggerParametersBase parameters)
        {
            _source = source;
            _parameters = parameters;
        }

        /// <summary>
        /// The alarm template the trigger belongs to.
        /// </summary>
        public Guid TemplateGuid
        {
            get { return _templateGuid; }
            set { _templateGuid = value; }
        }

        public TemplateTriggerType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public MarshalTriggerSourceBase Source
        {
            get { return _source; }
            set { _source = value; }
        }

        public MarshalTriggerParametersBase Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }
    }
}
