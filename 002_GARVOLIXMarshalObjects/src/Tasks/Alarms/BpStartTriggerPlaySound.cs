/*
 * Describes a serializable task that asks for a sound preset to be played, carrying the preset
 * number, the sound parameters and the trigger info. RunSync and RunAsync build it through the
 * main constructor and hand it to the base Run or RunAsync, and RunSync then reads the typed
 * result through ResultEx. For transport, SerializeInternal writes the base data, a version mark
 * and then the three fields, and DeserializeInternal must read them back in that same order. The
 * copy constructor used by Clone carries the fields over only for the SendOnServer context.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Tasks.Resources;

namespace GARVOLIX.MarshalObjects.Tasks.Alarms
{
    /// <summary>
    /// Посылает указанному оборудованию команду на воспроизведение звукового файла.
    /// </summary>
    [Serializable]
    public class StartTriggerPlaySoundTask : BizTask
    {
        #region Const

        /// <summary>
        /// Task identifier that the main constructor passes to the base class.
        /// </summary>
        public const string ID = "StartTriggerPlaySoundTask";

        public const string StageStart = "StageStart";
        public const string StageEnd = "StageEnd";
        public const string StageError = "StageError";

        #endregion

        #region Versions

        /// <summary>
        /// Written ahead of the fields; DeserializeInternal accepts only this mark and throws for
        /// any other, so a changed field layout needs a new mark and a matching case.
        /// </summary>
        const string VersionMark_V0 = "V0";

        #endregion

        #region Propeties
        /// <summary>
        /// Номер пресета, на воспроизведение которого отправлен запрос.
        /// </summary>
        public int PresetNumber { get; private set; }

        public MarshalTriggerSoundParameters Parameter { get; private set; }

        public StartTriggerInfo StartTriggerInfo { get; private set; }
        #endregion

        #region Result

        /// <summary>
        /// Typed view of the base result: it gives null when ResultObject is null or holds an
        /// object of another type.
        /// </summary>
        public StartTriggerPlaySoundTaskResult ResultEx
        {
            get
            {
                if (Result.ResultObject != null)
                    return Result.ResultObject as StartTriggerPlaySoundTaskResult;
                return null;
            }
        }

        #endregion

        #region Constructor

        public StartTriggerPlaySoundTask(int presetNumber,
            MarshalTriggerSoundParameters mParameter,
            StartTriggerInfo startTriggerInfo)
            : base(ID)
        {
            PresetNumber = presetNumber;
            Parameter = mParameter;
            StartTriggerInfo = startTriggerInfo;
            // Every task built by this constructor, including those from RunSync and RunAsync,
            // gets no tracking and has PopulateExceptions turned on.
            TrackMode = BpTrackMode.None;
            PopulateExceptions = true;
        }

        #endregion Constructor

        #region Serialization

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);
            // The order here (base data, mark, preset number, parameters, trigger info) must match
            // DeserializeInternal step for step, or later reads pick up the wrong bytes.
            bw.Write(VersionMark_V0);
            bw.Write(PresetNumber);
            bw.WriteObject(Parameter);
            bw.WriteObject(StartTriggerInfo);
        }

        /// <summary>
        /// Serialization constructor that adds nothing beyond the base constructor.
        /// </summary>
        protected StartTriggerPlaySoundTask(SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {

        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);
            // The mark is read first to choose the layout; for "V0" the int and the two objects
            // follow in the order they were written.
            var mark = br.ReadString();
            switch (mark)
            {
                case VersionMark_V0:
                    {
                        PresetNumber = br.ReadInt32();
                        Parameter = br.ReadObject<MarshalTriggerSoundParameters>();
                        StartTriggerInfo = br.ReadObject<StartTriggerInfo>();
                        break;
                    }
                default:
                    {
                        throw new DeserializeVersionException(GetType(), typeof(StartTriggerPlaySoundTask), mark);
                    }
            }
        }

        #endregion Serialization

        #region ITask Members

        public override BizTask Clone(BpCloneContext cloneContext)
        {
            return new StartTriggerPlaySoundTask(this, cloneContext);
        }

        /// <summary>
        /// Outside SendOnServer the three properties keep their defaults, so such a clone has
        /// preset number 0 and null parameters and trigger info.
        /// </summary>
        public StartTriggerPlaySoundTask(StartTriggerPlaySoundTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            if (cloneContext == BpCloneContext.SendOnServer)
            {
                PresetNumber = origin.PresetNumber;
                Parameter = origin.Parameter;
                StartTriggerInfo = origin.StartTriggerInfo;
            }
        }

        /// <summary>
        /// Builds the task and runs it with the base Run; the return value is ResultEx, which is
        /// null when no result object of this type came back.
        /// </summary>
        public static StartTriggerPlaySoundTaskResult RunSync(int presetNumber,
            MarshalTriggerSoundParameters mParameters,
            StartTriggerInfo startTriggerInfo)
        {
            StartTriggerPlaySoundTask task = new StartTriggerPlaySoundTask(presetNumber, mParameters, startTriggerInfo);
            return task.Run<StartTriggerPlaySoundTask>().ResultEx;
        }

        /// <summary>
        /// Returns the base execution state from RunAsync instead of a result object.
        /// </summary>
        public static BpExecuteState RunAsync(int presetNumber, MarshalTriggerSoundParameters mParameters, StartTriggerInfo startTriggerInfo)
        {
            StartTriggerPlaySoundTask task = new StartTriggerPlaySoundTask(presetNumber, mParameters, startTriggerInfo);
            return task.RunAsync();
        }

        public override string GetTaskDescription()
        {
            return TaskResources.StartTriggerPlaySoundTask_Caption;
        }

        /// <summary>
        /// Falls back to the caption while there is no progress or its stage id is null or empty;
        /// otherwise the raw stage id string is returned.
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
    /// Result type with no data, so a non-null ResultEx only shows that a result object of this
    /// type came back.
    /// </summary>
    [Serializable]
    public class StartTriggerPlaySoundTaskResult
    {
        public StartTriggerPlaySoundTaskResult()
        {
        }
    }
}
