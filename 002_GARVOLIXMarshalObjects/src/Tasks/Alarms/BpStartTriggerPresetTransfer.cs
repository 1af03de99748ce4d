/*
 * Describes a serializable task that starts a trigger preset transfer for a channel, carrying the
 * trigger parameters, the channel and the trigger info. RunSync and RunAsync build it through the
 * main constructor and pass it to the base Run or RunAsync, and RunSync returns the typed result
 * read through ResultEx. SerializeInternal writes the base data, a version mark, then the
 * parameters, channel and trigger info, and DeserializeInternal reads them back in that order.
 * Clone copies the three fields only for the SendOnServer context. The result type carries the
 * alarm rule and the parameters it was started with.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Resources;

namespace GARVOLIX.MarshalObjects.Tasks.Alarms
{
    /// <summary>
    /// Запустить преднастройку видео трансляции.
    /// </summary>
    [Serializable]
    public class StartTriggerPresetTransferTask : BizTask
    {
        #region Constatnt

        /// <summary>
        /// Task identifier that the main constructor passes to the base class.
        /// </summary>
        public const string ID = "StartTriggerPresetTransferTask";

        public const string StageStart = "StageStart";
        public const string StageEnd = "StageEnd";
        public const string StageError = "StageError";

        #endregion

        #region Versions

        /// <summary>
        /// Written ahead of the fields; any other mark makes DeserializeInternal throw, so a
        /// changed layout needs a new mark and case.
        /// </summary>
        const string VersionMark_V0 = "V0";

        #endregion

        #region Propeties

        /// <summary>
        /// Параметры срабатывания.
        /// </summary>
        public MarshalTriggerPresetTransferParameters Parameter { get; private set; }

        /// <summary>
        /// Channel the task was created for; it is serialized after Parameter even though the
        /// constructor takes it first.
        /// </summary>
        public MarshalChannel Channel { get; private set; }

        public StartTriggerInfo StartTriggerInfo { get; private set; }
        #endregion

        #region Result

        /// <summary>
        /// Checks Result for null before the cast, so it yields null when Result is missing, when
        /// ResultObject is null, or when ResultObject is of another type.
        /// </summary>
        public StartTriggerPresetTransferTaskResult ResultEx
        {
            get { return Result != null ? Result.ResultObject as StartTriggerPresetTransferTaskResult : null; }
        }

        #endregion

        #region Constructor

        public StartTriggerPresetTransferTask(MarshalChannel mChannel,
            MarshalTriggerPresetTransferParameters mParameter,
            StartTriggerInfo startTriggerInfo)
            : base(ID)
        {
            Channel = mChannel;
            Parameter = mParameter;
            StartTriggerInfo = startTriggerInfo;
            // Each task built by this constructor, including those from RunSync and RunAsync, gets
            // no tracking and has PopulateExceptions turned on.
            TrackMode = BpTrackMode.None;
            PopulateExceptions = true;
        }

        #endregion Constructor

        #region Serialization

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);
            // Parameters are written before the channel, unlike the constructor's argument order;
            // DeserializeInternal has to keep this exact sequence.
            bw.Write(VersionMark_V0);
            bw.WriteObject(Parameter);
            bw.WriteObject(Channel);
            bw.WriteObject(StartTriggerInfo);
        }

        /// <summary>
        /// Serialization constructor that adds nothing beyond the base constructor.
        /// </summary>
        protected StartTriggerPresetTransferTask(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {

        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);
            // The mark is read first; for "V0" the parameters, channel and trigger info follow in
            // write order.
            var mark = br.ReadString();
            switch (mark)
            {
                case VersionMark_V0:
                    {
                        Parameter = br.ReadObject<MarshalTriggerPresetTransferParameters>();
                        Channel = br.ReadObject<MarshalChannel>();
                        StartTriggerInfo = br.ReadObject<StartTriggerInfo>();
                        break;
                    }
                default:
                    {
                        throw new DeserializeVersionException(GetType(), typeof(StartTriggerPresetTransferTask), mark);
                    }
            }
        }

        #endregion Serialization

        #region ITask Members

        public override BizTask Clone(BpCloneContext cloneContext)
        {
            return new StartTriggerPresetTransferTask(this, cloneContext);
        }

        /// <summary>
        /// Outside SendOnServer the three properties stay null, so such a clone has no channel,
        /// parameters or trigger info.
        /// </summary>
        public StartTriggerPresetTransferTask(StartTriggerPresetTransferTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            if (cloneContext == BpCloneContext.SendOnServer)
            {
                Parameter = origin.Parameter;
                Channel = origin.Channel;
                StartTriggerInfo = origin.StartTriggerInfo;
            }
        }

        /// <summary>
        /// Builds the task and runs it with the base Run; returns ResultEx, which is null when no
        /// matching result object came back.
        /// </summary>
        public static StartTriggerPresetTransferTaskResult RunSync(MarshalChannel mChannel,
            MarshalTriggerPresetTransferParameters mParameters,
            StartTriggerInfo startTriggerInfo)
        {
            StartTriggerPresetTransferTask task = new StartTriggerPresetTransferTask(mChannel, mParameters, startTriggerInfo);
            return task.Run<StartTriggerPresetTransferTask>().ResultEx;
        }

        /// <summary>
        /// Returns the base execution state from RunAsync instead of a result object.
        /// </summary>
        public static BpExecuteState RunAsync(MarshalChannel mChannel,
            MarshalTriggerPresetTransferParameters mParameters,
            StartTriggerInfo startTriggerInfo)
        {
            StartTriggerPresetTransferTask task = new StartTriggerPresetTransferTask(mChannel, mParameters, startTriggerInfo);
            return task.RunAsync();
        }

        public override string GetTaskDescription()
        {
            return TaskResources.StartTriggerPresetTransferTask_Caption;
        }

        /// <summary>
        /// Uses the caption while there is no progress or its stage id is null or empty; otherwise
        /// the raw stage id string is returned.
        /// </summary>
        public override string GetTaskOperationDescription()
        {
            if (Progress == null || string.IsNullOrEmpty(Progress.StageId))
                return GetTaskDescription();

            return Progress.StageId;
        }
        #endregion
    }

    /// <summary>
    /// Both setters are private, so the rule and parameters can only be set through the
    /// constructor.
    /// </summary>
    [Serializable]
    public class StartTriggerPresetTransferTaskResult
    {
        private MarshalAlarmRule _alarmRule;
        private MarshalTriggerPresetTransferParameters _parameters;

        /// <summary>
        /// Созданное правило. Если возвращается null - значит правило не создано, но ошибки не было.
        /// </summary>
        public MarshalAlarmRule AlarmRule
        {
            get { return _alarmRule; }
            private set { _alarmRule = value; }
        }

        /// <summary>
        /// Настройки запуска правила.
        /// </summary>
        public MarshalTriggerPresetTransferParameters Parameters
        {
            get { return _parameters; }
            private set { _parameters = value; }
        }

        /// <summary>
        /// Stores both values without checks, so a null rule or null parameters are kept as given.
        /// </summary>
        public StartTriggerPresetTransferTaskResult(MarshalAlarmRule mAlarmRule, MarshalTriggerPresetTransferParameters parameters)
        {
            AlarmRule = mAlarmRule;
            Parameters = parameters;
        }
    }
}
