/*
 * Packages a channel, trigger-record parameters and a StartTriggerInfo into a BizTask that can be
 * run synchronously or asynchronously, and defines the result object the run hands back. The three
 * inputs travel through SerializeInternal and DeserializeInternal behind a "V0" version mark. The
 * cloning constructor copies them only when cloning for SendOnServer. RunSync builds the task,
 * runs it and unwraps ResultEx, while RunAsync returns only the execution state.
 * StartTriggerRecordTaskResult pairs the archive event with the parameters and gets a fresh Guid
 * per instance.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates.TriggerParameters;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Resources;

namespace GARVOLIX.MarshalObjects.Tasks.Alarms
{
    [Serializable]
    public class StartTriggerRecordTask : BizTask
    {
        #region members

        public const string ID = "StartTriggerRecordTask";
        public const string StageStart = "StageStart";
        public const string StageEnd = "StageEnd";
        public const string StageError = "StageError";

        /// <summary>
        /// Set only by the constructors and DeserializeInternal; the three inputs are always
        /// written and read in the same order: Parameter, Channel, StartTriggerInfo.
        /// </summary>
        public MarshalTriggerRecordParameters Parameter { get; private set; }
        public MarshalChannel Channel { get; private set; }
        public StartTriggerInfo StartTriggerInfo { get; private set; }

        private const string VersionMark_V0 = "V0";
        #endregion

        public StartTriggerRecordTaskResult ResultEx
        {
            // Yields null both when no result has been set yet and when ResultObject holds some
            // other type, because the as cast does not throw.
            get { return Result != null ? Result.ResultObject as StartTriggerRecordTaskResult : null; }
        }

        #region Init

        public StartTriggerRecordTask(MarshalChannel mChannel, MarshalTriggerRecordParameters mParameter, StartTriggerInfo startTriggerInfo)
            : base(ID)
        {
            Channel = mChannel;
            Parameter = mParameter;
            StartTriggerInfo = startTriggerInfo;
            // Unlike the device tasks in this document, which use BpTrackMode.Track, this task
            // asks for no tracking.
            TrackMode = BpTrackMode.None;
            PopulateExceptions = true;
        }
        #endregion

        #region Serialization, deserialization, cloninig

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);

            // The version mark is written right after the base data and before the fields, so
            // DeserializeInternal can choose the read layout before touching them.
            bw.Write(VersionMark_V0);
            bw.WriteObject(Parameter);
            bw.WriteObject(Channel);
            bw.WriteObject(StartTriggerInfo);
        }

        protected StartTriggerRecordTask(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

            // Any mark other than "V0" stops reading with a DeserializeVersionException instead of
            // guessing at the layout.
            string version = br.ReadString();
            switch (version)
            {
                case VersionMark_V0:
                    Parameter = br.ReadObject<MarshalTriggerRecordParameters>();
                    Channel = br.ReadObject<MarshalChannel>();
                    StartTriggerInfo = br.ReadObject<StartTriggerInfo>();
                    break;
                default:
                    throw new DeserializeVersionException(GetType(), typeof(StartTriggerRecordTask), version);
            }
        }

        public override BizTask Clone(BpCloneContext cloneContext)
        {
            return new StartTriggerRecordTask(this, cloneContext);
        }

        public StartTriggerRecordTask(StartTriggerRecordTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            // In any other clone context the three inputs are not copied and stay null in the
            // copy.
            if (cloneContext == BpCloneContext.SendOnServer)
            {
                Parameter = origin.Parameter;
                Channel = origin.Channel;
                StartTriggerInfo = origin.StartTriggerInfo;
            }
        }
        #endregion

        #region Public methods

        public static StartTriggerRecordTaskResult RunSync(MarshalChannel mChannel, MarshalTriggerRecordParameters mParameters, StartTriggerInfo startTriggerInfo)
        {
            var task = new StartTriggerRecordTask(mChannel, mParameters, startTriggerInfo);
            // If the run's result object is not a StartTriggerRecordTaskResult, ResultEx makes
            // this method return null rather than throw.
            var taskResult = task.Run<StartTriggerRecordTask>();
            return taskResult.ResultEx;
        }

        public static BpExecuteState RunAsync(MarshalChannel mChannel, MarshalTriggerRecordParameters mParameters, StartTriggerInfo startTriggerInfo)
        {
            var task = new StartTriggerRecordTask(mChannel, mParameters, startTriggerInfo);
            return task.RunAsync();
        }
        #endregion

        #region BizTask overrides implementation

        public override string GetTaskDescription()
        {
            return TaskResources.StartTriggerRecordTask_Caption;
        }

        public override string GetTaskOperationDescription()
        {
            if (Progress == null || string.IsNullOrEmpty(Progress.StageId))
            {
                return GetTaskDescription();
            }

            var stage = Progress.StageId;
            // The switch has only a default branch, so any non-empty stage id, StageStart,
            // StageEnd and StageError included, is shown as the raw id.
            switch (stage)
            {
                default:
                    return stage;
            }
        }
        #endregion
    }

    [Serializable]
    public class StartTriggerRecordTaskResult
    {
        public MarshalArchiveEvent Event
        {
            get { return _event; }
            private set { _event = value; }
        }

        public MarshalTriggerRecordParameters Parameters
        {
            get { return _parameters; }
            private set { _parameters = value; }
        }

        /// <summary>
        /// Assigned once per construction, so two results built from the same event and parameters
        /// still carry different Guids.
        /// </summary>
        public readonly Guid Guid = Guid.NewGuid();
        private MarshalArchiveEvent _event;
        private MarshalTriggerRecordParameters _parameters;

        public StartTriggerRecordTaskResult(MarshalArchiveEvent mEvent, MarshalTriggerRecordParameters parameters)
        {
            Event = mEvent;
            Parameters = parameters;
        }
    }
}
