/*
 * Holds the recording state that a start-record task reports: a recording flag, an error flag, the
 * channel GUID, a folder path and a list of record event types. The owning task usually clones its
 * current progress and fills the clone through SetForRecordProgress. The data is written in V0
 * form after the base progress data. The copy constructor passes every field on in every clone
 * context.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeRecording
{
    [Serializable]
    public class StartRecordProgressData : BpProgressData
    {
        public bool IsRecording
        {
            get { return _isRecording; }
        }

        public bool IsError
        {
            get { return _isError; }
        }

        public Guid Channel
        {
            get { return _channelGuid; }
        }

        /// <summary>
        /// The parameterless constructor keeps this empty list. The other constructors and the
        /// setter store the caller's list reference instead, so later changes to that list show up
        /// here.
        /// </summary>
        private List<MarshalRecordEventType> _types = new List<MarshalRecordEventType>();

        public string Path
        {
            get { return _path; }
        }

        public List<MarshalRecordEventType> Types
        {
            get { return _types; }
        }
        
        private const string VersionMark_V0 = "V0";

        private bool _isRecording;
        private bool _isError;
        private Guid _channelGuid;
        private string _path;

         /// <summary>
         /// Stores the arguments as given. types should be non-null, because SerializeInternal
         /// reads its Count.
         /// </summary>
         public StartRecordProgressData(
            bool isRecording, bool isError, Guid channelGuid, string path,
            List<MarshalRecordEventType> types)
        {
            _isRecording = isRecording;
            _isError = isError;
            _channelGuid = channelGuid;
            _path = path;
            _types = types;
        }

        /// <summary>
        /// Starts a not-recording, no-error state for the channel, with an empty path and a new
        /// empty types list.
        /// </summary>
        public StartRecordProgressData(Guid channelGuid)
            : this(false, false, channelGuid, string.Empty, new List<MarshalRecordEventType>())
        {
            _channelGuid = channelGuid;
        }

        /// <summary>
        /// Leaves _path null and _types as the field's empty list.
        /// NodeServerStartRecordTask.GetProgressInstance and the StartRecordTaskResult default
        /// constructor use this form.
        /// </summary>
        public StartRecordProgressData()
        {

        }

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);

            // V0 layout after the base data: two flags, the GUID, the path, then the type count
            // followed by one Int32 per type.
            bw.Write(VersionMark_V0);

            bw.Write(_isRecording);
            bw.Write(_isError);
            bw.Write(_channelGuid);
            bw.Write(_path);

            // Example: two types write the count 2 followed by two Int32 values; an empty list
            // writes only 0.
            bw.Write(Types.Count);
            foreach (var type in Types)
            {
                // эти перечисления все небольших размеров - int вполне достаточно
                bw.Write((int) type);
            }
        }

        protected StartRecordProgressData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

            var version = br.ReadString();
            // Any mark other than "V0" throws DeserializeVersionException.
            if (version == VersionMark_V0)
            {
                _isRecording = br.ReadBoolean();
                _isError = br.ReadBoolean();
                _channelGuid = br.ReadGuid();
                _path = br.ReadString();

                // A fresh list is built, so after reading, the list belongs to this object alone.
                // A count of 0 leaves it empty.
                _types = new List<MarshalRecordEventType>();
                var tc = br.ReadInt32();
                for (var i = 0; i < tc; i++)
                {
                    // Each Int32 is cast back to the enum without a range check, so a number this
                    // build does not define passes through as a raw value.
                    _types.Add((MarshalRecordEventType) br.ReadInt32());
                }
            }
            else
            {
                throw new GARVOLIX.Exceptions.DeserializeVersionException(GetType(), typeof(StartRecordProgressData), version);
            }
        }

        public override BpProgressData Clone(BpCloneContext cloneContext)
        {
            return new StartRecordProgressData(this, cloneContext);
        }

        /// <summary>
        /// The clone shares the _types list with the original; the stage and elapsed time go with it, so the task's
        /// status shows whether the channel records.
        /// </summary>
        protected StartRecordProgressData(StartRecordProgressData origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            _isRecording = origin._isRecording;
            _isError = origin._isError;
            _channelGuid = origin._channelGuid;
            _path = origin._path;
            _types = origin._types;
        }


        #region Методы для последнего этапа

        /// <summary>
        /// Установить стадию ожидания
        /// </summary>
        public void SetForRecordProgress(string stageId)
        {
            // Changes only the stage; the flags, GUID, path and types keep their previous values.
            StageId = stageId;
        }

        /// <summary>
        /// Установить прогресс для задачи.
        /// </summary>
        /// <param name="stageId">Идентификатор стадии</param>
        /// <param name="elapsed">Интервал</param>
        /// <param name="isRecording">Признак записи</param>
        /// <param name="isError">Признак ошибки</param>
        /// <param name="channelGuid">Устройство</param>
        /// <param name="path">Путь к папке, куда идёт запись</param>
        /// <param name="types">Типы записи</param>
        public void SetForRecordProgress(string stageId, TimeSpan elapsed, bool isRecording, bool isError,
            Guid channelGuid, string path, List<MarshalRecordEventType> types)
        {
            // Overwrites the stage, elapsed time and every recording field in one call; the types
            // list is taken by reference.
            StageId = stageId;
            ElapsedTime = elapsed;
            _isRecording = isRecording;
            _isError = isError;
            _channelGuid = channelGuid;
            _path = path;
            _types = types;
        }

        #endregion
    }
}
