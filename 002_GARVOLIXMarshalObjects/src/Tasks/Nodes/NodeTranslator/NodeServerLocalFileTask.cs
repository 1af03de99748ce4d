/*
 * Carries a record file, a start position, a RetranslatorId and an RTSP flag to a server as a
 * tracked task. A client calls RunSync, which starts the task asynchronously and polls its state
 * for a StartRetranslatorResult. The executing side reports progress through
 * SetStartForTranslatorProgress and SetForTranslatorProgress, using StartTranslatorProgressData.
 * The inputs travel behind a V0 mark and are cloned only for the server context. _filePath, shown
 * in the stage texts, goes with every copy.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.MarshalObjects.Tasks.Resources;
using System.Threading;

namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator
{
    [Serializable]
    public class NodeServerLocalFileTask : DynamicClientServerBizTask
    {
        public const string ID = "NodeServerLocalFileTask";

        public const string StageStart = "StageStart";
        public const string StageExecute = "StageExecute";

        private const string VersionMark_V0 = "V0";

        public MarshalRecordFile RecordFile
        {
            get { return _recordFile; }
        }

        public DateTime Position
        {
            get { return _position; }
        }

        public RetranslatorId RetranslatorId
        {
            get { return _retranslatorId; }
        }

        public StartTranslatorProgressData ProgressData
        {
            get { return GetProgress<StartTranslatorProgressData>(); }
        }       

        public bool IsRtsp
        {
            get { return _isRtsp; }
        }

        #region Приватные поля

        private MarshalRecordFile _recordFile;

        private DateTime _position;

        private RetranslatorId _retranslatorId;

        private bool _isRtsp;

        /// <summary>
        /// Assigned only by DeserializeInternal and the copy constructor; the public constructor
        /// leaves it null. The stage descriptions format whatever value it holds.
        /// </summary>
        private string _filePath;            
        
        #endregion

        public NodeServerLocalFileTask(string serverId, MarshalRecordFile recordFile, DateTime position, RetranslatorId retranslatorId, bool isRtsp, int vendorId)
            : base(ID, serverId)
        {
            VendorId = vendorId;
            _recordFile = recordFile;
            _position = position;
            _retranslatorId = retranslatorId;
            _isRtsp = isRtsp;
            // ServerId is assigned here again with the same serverId the base constructor already
            // received.
            ServerId = serverId;
            _sendOnServer = true;
            TrackMode = BpTrackMode.Track;
        }

        public override BpProgressData GetProgressInstance()
        {
            return new StartTranslatorProgressData();
        }

        public override BpResultData GetResultInstance()
        {
            return new StartTranslatorTaskResult();
        }

        #region Маршалинг
        /// <summary>
        /// Синхронное выполнение с непосредственной обработкой ответа от сервера
        /// </summary>
        /// <returns></returns>
        public StartRetranslatorResult RunSync()
        {
            // Asynchronous start followed by polling: 20 checks 250 ms apart, about 5 seconds in
            // total, before giving up.
            SetNetworkAsync();
            var state = RunAsync();

            //Ждем пока не получим ответ
            for (int f = 0; f < 20; f++)
            {
                // Each check reads the task's current state and returns as soon as its progress
                // holds a non-null StartResult.
                var response = state.GetCurrentState() as NodeServerLocalFileTask;
                if (response != null && response.ProgressData.StartResult != null)
                {
                    return response.ProgressData.StartResult;
                }
                
                Thread.Sleep(250);
            }

            // Null only tells the caller that no StartResult appeared within the 20 checks.
            return null;
        }

        /// <summary>
        /// Установить прогресс: для пульта управления.
        /// Старая задача будет обновлена с указанным прогрессом.
        /// </summary>       
        public void SetStartForTranslatorProgress()
        {
            var pr = GetProgress<StartTranslatorProgressData>();
            var progr = BpProgressData.Clone(pr);

            // Publishes a clone of the current progress with StageStart, an empty GUID, 0 and a
            // one-item list holding this task's RetranslatorId.
            progr.SetForTranslatorProgress(StageStart, Guid.Empty, 0, new List<RetranslatorId>() { RetranslatorId });

            Progress = progr;
        }

        /// <summary>
        /// Установить прогресс для задачи.
        /// Старая задача будет обновлена с указанным прогрессом.
        /// </summary>
        /// <param name="elapsed">Интервал</param>       
        public void SetForTranslatorProgress(TimeSpan elapsed, StartRetranslatorResult result, bool isError)
        {
            var pr = GetProgress<StartTranslatorProgressData>();
            var progr = BpProgressData.Clone(pr);

            // Same shape as the start stage, but with StageExecute plus the elapsed time, the
            // start result and the error flag.
            progr.SetForTranslatorProgress(StageExecute, elapsed, Guid.Empty, 0,
            new List<RetranslatorId>() { RetranslatorId }, result, isError);

            Progress = progr;
        }
        #endregion

        #region Сериализация

        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);

            // V0 layout after the base data: record file, position, retranslator id, RTSP flag and
            // file path. DeserializeInternal reads the values in exactly this order.
            bw.Write(VersionMark_V0);

            bw.WriteObject(_recordFile);
            bw.Write(_position);
            bw.WriteObject(RetranslatorId);
            bw.Write(_isRtsp);
            bw.Write(_filePath);
        }

        protected NodeServerLocalFileTask(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

            var version = br.ReadString();
            // Only "V0" is accepted; any other mark throws DeserializeVersionException.
            if (version == VersionMark_V0)
            {
                _recordFile = br.ReadObject<MarshalRecordFile>();
                _position = br.ReadDateTime();
                _retranslatorId = br.ReadObject<RetranslatorId>();
                _isRtsp = br.ReadBoolean();
                _filePath = br.ReadString();
            }
            else
            {
                throw new GARVOLIX.Exceptions.DeserializeVersionException(GetType(), typeof (NodeServerLocalFileTask), version);
            }
        }

        #endregion

        #region Клонирование

        public override BizTask Clone(BpCloneContext cloneContext)
        {
            return new NodeServerLocalFileTask(this, cloneContext);
        }

        /// <summary>
        /// Конструктор для создания копии объекта для отправки клиенту или для сервера
        /// при клонировании копируются входные данные задачи
        /// </summary>
        /// <param name="origin">Объект, копия которого создается</param>
        /// <param name="cloneContext">Для клиента или сервера копируются входные данные задачи</param>
        public NodeServerLocalFileTask(NodeServerLocalFileTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            // копируем наши данные, необходимые только для работы сервера
            // наши созданные данные не копируем - они не нужны
            if ((cloneContext == BpCloneContext.SendOnServer))
            {
                // The inputs are copied only for the server context; other copies keep them at
                // their defaults.
                _recordFile = origin._recordFile;
                _position = origin._position;
                _retranslatorId = origin._retranslatorId;
                _isRtsp = origin._isRtsp;
            }
            // Copied in every context because both stage descriptions format it.
            _filePath = origin._filePath;
        }

        #endregion

        #region Реализация BizTask

        public override string GetTaskDescription()
        {
            return TaskResources.NodeServerLocalFileTask_TaskDescription;
        }

        public override string GetTaskOperationDescription()
        {
            // With no progress or an empty stage, the method falls back to the plain task
            // description.
            if (Progress == null || String.IsNullOrEmpty(Progress.StageId))
            {
                return GetTaskDescription();
            }
            switch (Progress.StageId)
            {
                case StageStart:
                    // Both stage texts get _filePath as their only argument.
                    return string.Format(TaskResources.NodeServerLocalFileTask_StageStart, _filePath);
                case StageExecute:
                    return string.Format(TaskResources.NodeServerLocalFileTask_StageExecute, _filePath);

                default:
                    // An unknown stage id is returned as the description itself.
                    return Progress.StageId;
            }
        }
        #endregion
    }
}
