/*
 * Server-side task that stops recording on one channel for a given record event type. It is built
 * with the channel and event type, marked to run on the server, set to pass full exceptions back,
 * and has progress tracking turned off. Static helpers run it synchronously or asynchronously.
 * Serialization adds a version mark, the channel object, and the event type as an int after the
 * base data. Cloning copies the channel and event type only for the SendOnServer context.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Resources;

namespace GARVOLIX.MarshalObjects.Tasks.Recording
{
    /// <summary>
    /// Остановка записи канала на сервере
    /// </summary>
    [Serializable]
    public class RecordingStopServerTask : ClientServerBizTask
    {
        public const string ID = "RecordingStopServerTask";

        // progress stages
        public const string StageStart = "StageStart";

        /// <summary>
        /// Written after the base data. DeserializeInternal throws DeserializeVersionException for
        /// any other value.
        /// </summary>
        private const string VersionMark_V0 = "V0";

        #region members
        public MarshalChannel Channel;
        public MarshalRecordEventType RecordEventType;
        #endregion

        #region Constructors

        public RecordingStopServerTask(string serverId, MarshalChannel channel, MarshalRecordEventType recordEventType) : base(ID, serverId)
        {
            Channel = channel;
            RecordEventType = recordEventType;
            _sendOnServer = true; // задача выполняется на сервере
            PopulateExceptions = true;  // для вывода полных ошибок пользователю
            TrackMode = BpTrackMode.None;   // Чтобы не запрашивать прогресс задачи - в нем лежат исключения, полученные на стороне сервера
        }

        #endregion

        #region Serialization

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);

            bw.Write(VersionMark_V0);

            bw.WriteObject(Channel);
            // The enum is stored as its int value, so data written earlier decodes according to
            // the numbering at read time.
            bw.Write((int)RecordEventType);
        }

        protected RecordingStopServerTask(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

            string versionMark = br.ReadString();
            if(versionMark == VersionMark_V0)
            {
                Channel = br.ReadObject<MarshalChannel>();
                // Cast back from the stored int, the inverse of the write in SerializeInternal.
                RecordEventType = (MarshalRecordEventType)br.ReadInt32();
            }
            else
                throw new GARVOLIX.Exceptions.DeserializeVersionException(GetType(), typeof(RecordingStopServerTask), versionMark);
        }

        #endregion

        #region Cloning

        public override BizTask Clone(BpCloneContext cloneContext)
        {
            return new RecordingStopServerTask(this, cloneContext);
        }

        public RecordingStopServerTask(RecordingStopServerTask origin, BpCloneContext cloneContext) : base(origin, cloneContext)
        {
            // For any other clone context, Channel stays null and RecordEventType keeps its
            // default value.
            if (cloneContext == BpCloneContext.SendOnServer)
            {
                Channel = origin.Channel;
                RecordEventType = origin.RecordEventType;
            }
        }
        #endregion


        #region static methods

        public static void RunSync(string serverId, MarshalChannel channel, MarshalRecordEventType recordEventType)
        {
            var task = new RecordingStopServerTask(serverId, channel, recordEventType);
            // A fresh task is built for each call and handed to the base Run method. No state is
            // kept between calls.
            task.Run<RecordingStopServerTask>();
        }

        public static BpExecuteState RunAsync(string serverId, MarshalChannel channel, MarshalRecordEventType recordEventType)
        {
            var task = new RecordingStopServerTask(serverId, channel, recordEventType);
            // The task is switched to async network mode before it starts, and the execution state
            // from RunAsync is passed back to the caller.
            task.SetNetworkAsync();
            return task.RunAsync();
        }

        #endregion

        #region methods
        public override string GetTaskDescription()
        {
            return TaskResources.RecordingStopServerTask_StopRecordingChannel;
        }

        /// <summary>
        /// Описание операции в таблице сообщений задачи
        /// </summary>
        public override string GetTaskOperationDescription()
        {
            // Without progress or a stage, the fixed stop text is used. StageStart maps to the
            // same text, and any other stage id is shown as is.
            if (Progress == null || String.IsNullOrEmpty(Progress.StageId))
                return GetTaskDescription();

            switch (Progress.StageId)
            {
                case StageStart:
                    return TaskResources.RecordingStopServerTask_StopRecordingChannel;
                default:
                    break;
            }
            return Progress.StageId;
        }
        #endregion
    }
}
