using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Nodes;
using GARVOLIX.MarshalObjects.Tasks.Resources;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.Exceptions;

namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator
{
    /// <summary>
    /// Задача запуска трансляции на сервере
    /// </summary>
    [Serializable]
    public class NodeServerStartOnlineTask : DynamicClientServerBizTask
    {
        /// <summary>
        /// Task type key passed to the base constructor; every instance of this class is registered
        /// under this identifier.
        /// </summary>
        public const string ID = "NodeServerStartOnlineTask";

        /// <summary>
        /// Запуск задачи
        /// </summary>
        public const string StageStart = "StageStart";

        /// <summary>
        /// Выполнение поставленной задачи на сервере
        /// </summary>
        public const string StageExecute = "StageExecute";

        /// <summary>
        /// Written first after the base fields and checked on read; any change to the field order
        /// below needs a new mark and a matching case in DeserializeInternal.
        /// </summary>
        private const string VersionMark_V0 = "V0";

        /// <summary>
        /// Информация для создания трансляции из видеосообщений в кэше.
        /// </summary>
        private MarshalStartNodeOnlineInfo _startOnlineInfo;

        /// <summary>
        /// Информация для создания трансляции из видеосообщений в кэше.
        /// </summary>
        public MarshalStartNodeOnlineInfo StartOnlineInfo
        {
            get
            {
                return _startOnlineInfo;
            }
        }

        private string _deviceName;
        private string _channelName;
        private Guid _channelGuid;
        //RU: Номер трансляции из потоков главного или дополнительного потока.
        public uint StreamType;

        /// <summary>
        /// Информация ретранслятора.
        /// </summary>
        private RetranslatorId _retranslatorId;

        public RetranslatorId RetranslatorId
        {
            get { return _retranslatorId; }
        }

        /// <summary>
        /// Признак того, что этот запрос посылает TCP ретранслятор
        /// </summary>
        private bool _isTcp;

        public bool IsTcp
        {
            get { return _isTcp; }
        }

        /// <summary>
        /// Данные прогресса выполнения запроса "Старт трансляции"
        /// </summary>
        public StartTranslatorProgressData ProgressData
        {
            get { return GetProgress<StartTranslatorProgressData>(); }
        }

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="NodeServerStartOnlineTask"/>.
        /// </summary>
        /// <param name="serverId">
        /// Id узла видеосервера, которому отправляется запрос
        /// </param>
        /// <param name="startOnlineInfo">
        /// Информация для создания трансляции из видеосообщений в кэше.
        /// </param>
        /// <param name="retranslatorId">Id ретранслятора</param>
        /// <param name="isTcp">Признак того, что этот запрос посылает TCP ретранслятор</param>
        public NodeServerStartOnlineTask(string serverId, MarshalStartNodeOnlineInfo startOnlineInfo, RetranslatorId retranslatorId, bool isTcp)
            : base(ID, serverId)
        {
            _startOnlineInfo = startOnlineInfo;
            _retranslatorId = retranslatorId;
            _isTcp = isTcp;
            // StreamType, device name, channel name and channel Guid are copied out here so they
            // survive cloning even when StartOnlineInfo is not copied. Null startOnlineInfo,
            // Channel or CoupledDevice throws here.
            StreamType = (uint)startOnlineInfo.StreamType;
            _deviceName = _startOnlineInfo.Channel.CoupledDevice.Name;
            _channelName = _startOnlineInfo.Channel.Name;
            _channelGuid = _startOnlineInfo.Channel.Guid;
            VendorId = startOnlineInfo.Device.VendorId;
            ServerId = serverId;

            // Marks the task for execution on the server named by serverId.
            _sendOnServer = true;
            // Progress is tracked, which is what RunSync polls for StartResult.
            TrackMode = BpTrackMode.Track;

            PopulateExceptions = true;
        }

        /// <summary>
        /// Initial progress carries the channel, stream and the single retranslator of this
        /// request; a null retranslator gives an empty list.
        /// </summary>
        public override BpProgressData GetProgressInstance()
        {
            return new StartTranslatorProgressData(_channelGuid, StreamType, _retranslatorId);
        }

        /// <summary>
        /// Возвращает экземпляр BpResultData.
        /// </summary>
        /// <returns>Экземпляр BpResultData.</returns>
        public override BpResultData GetResultInstance()
        {
            return new StartTranslatorTaskResult();
        }

        /// <summary>
        /// Run Task and Wait from Result
        /// </summary>
        /// <returns></returns>
        public StartRetranslatorResult RunSync()
        {
            // Network dispatch is set to asynchronous before RunAsync so the loop below can poll
            // instead of blocking.
            SetNetworkAsync();

            var state = RunAsync();

            // 20 polls with a 250 ms sleep each, so the wait is about 5 seconds, not 20.
            const int maxWaitSecond = 20;
            for (int index = 0; index < maxWaitSecond; index++)
            {
                var resultTask = state.GetCurrentState() as NodeServerStartOnlineTask;
                // Only a non-null StartResult ends the wait; progress without a result keeps
                // polling.
                if (resultTask != null
                    && resultTask.ProgressData.StartResult != null)
                {
                    return resultTask.ProgressData.StartResult;
                }
                Thread.Sleep(250);
            }

            //Если за отведённое время задача не возвратила ответ, то убиваем задачу
            TaskDispatcher.Instance.AbortTask(Id);
            // Null means no result arrived in time and the task was aborted.
            return null;
        }

        /// <summary>
        /// Устанавливает прогресс на стадии запуска трансляции на видеосервере
        /// </summary>
        /// <param name="channel">Id камеры</param>
        /// <param name="streamType">Id потока</param>
        /// <param name="retranlatorIds">Id ретранслятора</param>
        public void SetStartForTranslatorProgress(Guid channel, uint streamType, List<RetranslatorId> retranlatorIds)
        {
            // Progress is cloned, changed and then assigned back rather than edited in place, so
            // the Progress setter sees a new object.
            var oldValue = GetProgress<StartTranslatorProgressData>();

            var newValue = BpProgressData.Clone(oldValue);
            newValue.SetForTranslatorProgress(StageStart, channel, streamType, retranlatorIds);

            Progress = newValue;
        }

        /// <summary>
        /// Устанавливает прогресс на стадии передачи кадров трансляции на ретранслятор
        /// </summary>
        /// <param name="elapsed"></param>
        /// <param name="channel">Id камеры</param>
        /// <param name="streamType">Id потока</param>
        /// <param name="retranlatorIds">Id ретранслятора</param>
        /// <param name="result"></param>
        /// <param name="isError"></param>
        public void SetForTranslatorProgress(TimeSpan elapsed, Guid channel, uint streamType, List<RetranslatorId> retranlatorIds, StartRetranslatorResult result, bool isError)
        {
            // Same clone-and-replace pattern as the start stage; this one also records elapsed
            // time, result and error flag.
            var oldValue = GetProgress<StartTranslatorProgressData>();

            var newValue = BpProgressData.Clone(oldValue);
            newValue.SetForTranslatorProgress(StageExecute, elapsed, channel, streamType, retranlatorIds, result, isError);

            Progress = newValue;
        }

        /// <summary>
        /// Сериализация.
        /// </summary>
        /// <param name="bw">BinaryWriteк.</param>
        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            // Fields must be written after the base data and in exactly the order
            // DeserializeInternal reads them.
            base.SerializeInternal(bw);
            bw.Write(VersionMark_V0);
            bw.WriteObject(RetranslatorId);
            bw.WriteObject(StartOnlineInfo);
            bw.Write(IsTcp);
            bw.Write(_deviceName);
            bw.Write(_channelName);
            bw.Write(StreamType);
            bw.Write(_channelGuid);
        }

        /// <summary>
        /// Десериализация.
        /// </summary>
        protected NodeServerStartOnlineTask(SerializationInfo info, StreamingContext context)
                : base(info, context)
        {
        }

        /// <summary>
        /// Десериализация.
        /// </summary>
        /// <param name="br">BinaryReader.</param>
        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

            // Unknown version marks throw DeserializeVersionException instead of reading fields in
            // the wrong layout.
            var version = br.ReadString();
            switch (version)
            {
                case VersionMark_V0:
                    {
                        _retranslatorId = br.ReadObject<RetranslatorId>();
                        _startOnlineInfo = br.ReadObject<MarshalStartNodeOnlineInfo>();
                        _isTcp = br.ReadBoolean();
                        _deviceName = br.ReadString();
                        _channelName = br.ReadString();
                        StreamType = br.ReadUInt32();
                        _channelGuid = br.ReadGuid();
                        break;
                    }
                default:
                    {
                        throw new DeserializeVersionException(GetType(), typeof(NodeServerStartOnlineTask), version);
                    }
            }
        }

        #region Implementation of ICloneable

        /// <summary>
        /// Создает копию Task.
        /// </summary>
        /// <returns>Копия Task.</returns>
        public override BizTask Clone(BpCloneContext cloneContext)
        {
            return new NodeServerStartOnlineTask(this, cloneContext);
        }

        /// <summary>
        /// Конструктор копирования.
        /// </summary>
        /// <param name="origin">Task, который необходимо скопировать.</param>
        /// <param name="cloneContext"></param>
        public NodeServerStartOnlineTask(NodeServerStartOnlineTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            // StartOnlineInfo and IsTcp are copied only when cloning for sending to the server; in
            // other contexts the copy has them default. The fields below are copied in every
            // context, so descriptions still work.
            if (cloneContext == BpCloneContext.SendOnServer)
            {
                _startOnlineInfo = origin.StartOnlineInfo;
                _isTcp = origin._isTcp;
            }
            _retranslatorId = origin._retranslatorId;
            StreamType = origin.StreamType;
            _deviceName = origin._deviceName;
            _channelName = origin._channelName;
            _channelGuid = origin._channelGuid;
        }

        #endregion Implementation of ICloneable

        public override string GetTaskDescription()
        {
            return TaskResources.NodeServerStartOnlineTask_CastingChannel;
        }

        public override string GetTaskOperationDescription()
        {
            // With no progress or no stage yet, the general task description is shown.
            if (Progress == null || String.IsNullOrEmpty(Progress.StageId))
            {
                return GetTaskDescription();
            }

            switch (Progress.StageId)
            {
                case StageStart:
                    return String.Format(TaskResources.NodeServerStartOnlineTask_StartBroadcast, _deviceName, _channelName, GetStreamDescription());
                case StageExecute:
                    return String.Format(TaskResources.NodeServerStartOnlineTask_ThereBroadcast, _deviceName, _channelName, GetStreamDescription());
                default:
                    // An unknown stage is shown by its raw identifier.
                    return Progress.StageId;
            }
        }

        private string GetStreamDescription()
        {
            // Any StreamType other than Main is described as additional.
            return StreamType == (uint)MarshalStreamTypes.MainStream
                       ? TaskResources.TextMain
                       : TaskResources.TextAdditional;
        }
    }
}
