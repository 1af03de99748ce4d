/*
 * Carries the inputs for switching on recording of one channel on a server: the channel, an
 * archive event, a record folder, the channel name and several streaming flags. The constructor
 * stores the inputs and reads the channel's record stream type. The inputs cross the wire in a
 * fixed V0 binary order, and the copy constructor passes them on only when cloning for the server.
 * While the task runs, SetStartForRecordProgress and SetForRecordProgress publish a new
 * StartRecordProgressData, and its stage id selects the text that GetTaskOperationDescription
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Resources;

namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeRecording
{
    /// <summary>
    /// Выполняется на сервере за данное устройство - включает запись канала.
    /// </summary>
    [Serializable]
    public class NodeServerStartRecordTask : DynamicClientServerBizTask
    {
        /// <summary>
        /// Task type id handed to the base constructor.
        /// </summary>
        public const string ID = "NodeServerStartRecordTask";

        /// <summary>
        /// Stage ids are stored in Progress.StageId and matched by GetTaskOperationDescription;
        /// SetStartForRecordProgress sets this one.
        /// </summary>
        public const string StageStart = "StageStart";

        /// <summary>
        /// Chosen by SetForRecordProgress when isRecording is true.
        /// </summary>
        public const string StageExecute = "StageExecute";

        /// <summary>
        /// Chosen by SetForRecordProgress when isRecording is false.
        /// </summary>
        public const string StageNotRecord = "StageNotRecord";

        public MarshalChannel Channel;

        public MarshalRecordFolder Folder;

        public MarshalArchiveEvent Event;

        /// <summary>
        /// Copied in every clone context, unlike the inputs, because the operation descriptions
        /// format it on any copy.
        /// </summary>
        private string _channelName;
        /// <summary>
        /// Taken from the channel's record settings at construction; SetStreamType can overwrite
        /// it. GetStreamDescription treats the value 1 specially.
        /// </summary>
        private int _streamType;

        public bool IsNeedLog;

        /// <summary>
        /// Данное поле устарело
        /// </summary>
        public ushort RtspProxyPort;

        /// <summary>
        /// Использовать порт "RtspProxyPort" для организации RTSP-стриминга в задачах ResendRtspStreamingTask без указания источника в архиве
        /// При этом будет конфликт между задачами установки порта "RtspProxyPort" - запустится последняя: NodeServerStartRecordTask
        /// </summary>
        public bool UseTcpBackendRtspStreaming { get; private set; }

        /// <summary>
        /// Прогресс архивации
        /// </summary>
        public StartRecordProgressData RecordProgressData
        {
            // Typed view of the task's current progress, which the two SetFor... methods replace
            // as a whole.
            get { return GetProgress<StartRecordProgressData>(); }
        }

        /// <summary>
        /// The constructor defaults this to true; it is the last value in the V0 layout.
        /// </summary>
        public bool UseTcpForRecording { get; private set; }

        /// <summary>
        /// Written right after the base data. DeserializeInternal rejects any other mark, so a
        /// layout change needs a new mark and a matching read branch.
        /// </summary>
        private const string VersionMark_V0 = "V0";

        public NodeServerStartRecordTask(string serverId, int vendorId, MarshalChannel channel, MarshalArchiveEvent mEvent,
            MarshalRecordFolder folder, string channelName, bool isNeedLog,
            ushort rtspProxyPort = 0, bool useTcpBackendRtspStreaming = false, bool useTcpForRecording = true)
            : base(ID, serverId)
        {
            Channel = channel;
            Event = mEvent;
            Folder = folder;
            IsNeedLog = isNeedLog;
            _channelName = channelName;
            // This line reads Channel.RecordSettings, so the channel and its RecordSettings must
            // be non-null when the task is built.
            _streamType = Channel.RecordSettings.RecordStreamType;

            VendorId = vendorId;

            // Base-class flags set on every new instance: send on server, populate exceptions and
            // track mode Track.
            _sendOnServer = true;
            PopulateExceptions = true;
            TrackMode = BpTrackMode.Track;

            RtspProxyPort = rtspProxyPort;
            UseTcpBackendRtspStreaming = useTcpBackendRtspStreaming;
            UseTcpForRecording = useTcpForRecording;
        }

        #region Сериализация

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);

            // The field order below must match DeserializeInternal exactly; one reordered write
            // shifts every later read.
            bw.Write(VersionMark_V0);

            // сериализуем данные:
            bw.WriteObject(Channel);
            bw.WriteObject(Event);
            bw.WriteObject(Folder);
            bw.Write(IsNeedLog);          
            bw.Write(_channelName);
            bw.Write(_streamType);
            bw.Write(RtspProxyPort);
            bw.Write(UseTcpBackendRtspStreaming);
            bw.Write(UseTcpForRecording);
        }

        protected NodeServerStartRecordTask(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

            var version = br.ReadString();
            // Only "V0" is understood; any other mark throws DeserializeVersionException rather
            // than reading an unknown layout.
            if (version == VersionMark_V0)
            {
                Channel = br.ReadObject<MarshalChannel>();
                Event = br.ReadObject<MarshalArchiveEvent>();
                Folder = br.ReadObject<MarshalRecordFolder>();
                IsNeedLog = br.ReadBoolean();
                _channelName = br.ReadString();
                _streamType = br.ReadInt32();
                RtspProxyPort = br.ReadUInt16();
                UseTcpBackendRtspStreaming = br.ReadBoolean();
                UseTcpForRecording = br.ReadBoolean();
            }
            else
            {
                throw new GARVOLIX.Exceptions.DeserializeVersionException(GetType(), typeof(NodeServerStartRecordTask), version);
            }
        }

        #endregion

        #region  Клонирование

        public override BizTask Clone(BpCloneContext cloneContext)
        {
            return new NodeServerStartRecordTask(this, cloneContext);
        }

        /// <summary>
        /// Конструктор для создания копии объекта для отправки клиенту или для сервера
        /// при клонировании копируются входные данные задачи
        /// </summary>
        /// <param name="origin">Объект, копия которого создается</param>
        /// <param name="cloneContext">Для клиента или сервера копируются входные данные задачи</param>       
        public NodeServerStartRecordTask(NodeServerStartRecordTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            // копируем наши данные, необходимые только для работы сервера
            // наши созданные данные не копируем - они не нужны
            if ((cloneContext == BpCloneContext.SendOnServer))
            {
                // The inputs are copied only in the SendOnServer context. Other copies keep
                // Channel, Event and Folder null, the flags false and the port 0.
                Channel = origin.Channel;
                Event = origin.Event;
                Folder = origin.Folder;
                IsNeedLog = origin.IsNeedLog;
                RtspProxyPort = origin.RtspProxyPort;
                UseTcpBackendRtspStreaming = origin.UseTcpBackendRtspStreaming;
                UseTcpForRecording = origin.UseTcpForRecording;
            }
            // Copied in every context so that GetTaskOperationDescription can still build its text
            // on a non-server copy.
            _channelName = origin._channelName;
            _streamType = origin._streamType;
        }

        public override BpProgressData GetProgressInstance()
        {
            return new StartRecordProgressData();
        }

        public override BpResultData GetResultInstance()
        {
            return new StartRecordTaskResult();
        }

        #endregion

        #region Методы для последнего этапа

        /// <summary>
        /// Выполнить задачу синхронно
        /// </summary>
        public void StartSync()
        {
            Run();
        }

        /// <summary>
        /// Запустить задачу ассинхронно
        /// </summary>
        public void StartAsync()
        {
            // Calls SetNetworkAsync and then RunAsync, in that order. StartSync calls Run with
            // neither.
            SetNetworkAsync();
            RunAsync();
        }

        public void SetStartForRecordProgress()
        {
            // Clones the current typed progress, changes only its stage to StageStart, and
            // publishes the clone as Progress. The recording flags, path and types carry over from
            // the old progress.
            var pr = GetProgress<StartRecordProgressData>();
            var progr = BpProgressData.Clone(pr);

            progr.SetForRecordProgress(StageStart);

            Progress = progr;
        }

        /// <summary>
        /// Установить прогресс для задачи.
        /// </summary>
        /// <param name="elapsed">Интервал</param>
        /// <param name="isRecording">Признак записи</param>
        /// <param name="isError">Признак ошибки</param>
        /// <param name="channelGuid">Устройство</param>
        /// <param name="path">Путь к папке, куда идёт запись</param>
        /// <param name="types">Типы записи</param>
        public void SetForRecordProgress(TimeSpan elapsed, bool isRecording, bool isError,
            Guid channelGuid, string path, List<MarshalRecordEventType> types)
        {
            var pr = GetProgress<StartRecordProgressData>();
            var progr = BpProgressData.Clone(pr);

            // Example: isRecording false gives StageNotRecord, so the description becomes the
            // RecordingNotGo text for this channel.
            var stage = isRecording ? StageExecute : StageNotRecord;
            progr.SetForRecordProgress(stage, elapsed, isRecording, isError, channelGuid, path, types);

            Progress = progr;
        }

        #endregion

        /// <summary>
        /// Overrides the stream type read from the channel. In this class it affects only the
        /// description text, serialization and clones.
        /// </summary>
        public void SetStreamType(int streamType)
        {
            _streamType = streamType;
        }

        #region Реализация BizTask

        public override string GetTaskDescription()
        {
            return TaskResources.NodeServerStartRecordTask_ChannelRecording;
        }

        public override string GetTaskOperationDescription()
        {
            // With no progress or an empty stage, the method falls back to the plain task
            // description.
            if (Progress == null || string.IsNullOrEmpty(Progress.StageId))
            {
                return GetTaskDescription();
            }

            switch (Progress.StageId)
            {
                case StageStart:
                    // The resource format gets the channel name first and the stream text second.
                    return string.Format(TaskResources.NodeServerStartRecordTask_StartRecording, _channelName, GetStreamDescription());

                case StageExecute:
                    return string.Format(TaskResources.
                        NodeServerStartRecordTask_RecordingProgress, _channelName, GetStreamDescription());

                case StageNotRecord:
                    return string.Format(TaskResources.
                        NodeServerStartRecordTask_RecordingNotGo, _channelName, GetStreamDescription());

                // An unknown stage id is returned as the description itself.
                default:
                    return Progress.StageId;
            }
        }

        private string GetStreamDescription()
        {
            // Example: 1 gives TaskResources.TextMain; 0, 2 or any other value gives
            // TextAdditional.
            return _streamType == 1 ? TaskResources.TextMain : TaskResources.TextAdditional;
        }

        #endregion
    }
}
