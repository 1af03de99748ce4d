/*
 * Carries a device, one of its channels, a device record, a time offset and a RetranslatorId to a
 * server as a tracked task, together with the device and channel names used for status text. A
 * client either calls the static RunSync, which runs the task and returns its progress, or the
 * instance RunSync, which starts the task asynchronously and polls for a StartRetranslatorResult.
 * The executing side reports through SetStartForTranslatorProgress and SetForTranslatorProgress.
 * The inputs travel in a V0 binary layout and are cloned only for the server context, while the
 * names go with every copy.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.MarshalObjects.Tasks.Resources;

namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator
{
    [Serializable]
    public class NodeServerDeviceRecordTask : DynamicClientServerBizTask
    {
        public const string ID = "NodeServerDeviceRecordTask";

        public const string StageStart = "StageStart";

        public const string StageExecute = "StageExecute";

        private const string VersionMark_V0 = "V0";

        /// <summary>
        /// Kept with _channelName in every clone context so that GetTaskOperationDescription can
        /// format its text on any copy.
        /// </summary>
        private string _deviceName;

        private string _channelName;

        private MarshalDevice _device;

        private MarshalChannel _channel;

        private MarshalDeviceRecord _record;

        /// <summary>
        /// The time offset; the static RunSync passes its positon argument here.
        /// </summary>
        private TimeSpan _time;

        private RetranslatorId _retranslatorId;

        public MarshalDevice Device
        {
            get { return _device; }
        }

        public MarshalChannel Channel
        {
            get { return _channel; }
        }

        public MarshalDeviceRecord Record
        {
            get { return _record; }
        }

        public TimeSpan Time
        {
            get { return _time; }
        }

        public RetranslatorId RetranslatorId
        {
            get { return _retranslatorId; }
        }

        public StartTranslatorProgressData ProgressData
        {
            get { return GetProgress<StartTranslatorProgressData>(); }
        }


        public NodeServerDeviceRecordTask(string serverId, MarshalDevice device, MarshalChannel channel, MarshalDeviceRecord record, TimeSpan time,
            RetranslatorId retranslatorId) : base(ID, serverId)
        {
            // device and channel must be non-null: their names are read here, and VendorId comes
            // from the device.
            _deviceName = device.Name;
            _channelName = channel.Name;
            _device = device;
            _channel = channel;
            _record = record;
            _time = time;
            _retranslatorId = retranslatorId;

            VendorId = Device.VendorId;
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
        /// Выполнить задачу
        /// </summary>
        /// <param name="serverId"></param>
        /// <param name="device"></param>
        /// <param name="channel"></param>
        /// <param name="record"></param>
        /// <param name="positon"></param>
        /// <param name="retranslatorId"></param>
        /// <returns></returns>
        public static StartTranslatorProgressData RunSync(string serverId, MarshalDevice device, MarshalChannel channel
            , MarshalDeviceRecord record, TimeSpan positon, RetranslatorId retranslatorId)
        {
            var task = new NodeServerDeviceRecordTask(serverId, device, channel, record, positon, retranslatorId);
            // Runs the task through the base generic Run and returns the ProgressData of the task
            // that Run gives back.
            var res = task.Run<NodeServerDeviceRecordTask>();

            return res.ProgressData;
        }        

        /// <summary>
        /// Синхронное выполнение с непосредственной обработкой ответа от сервера. Для клиента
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
                // Each check reads the current state of the running task and returns as soon as
                // its progress holds a non-null StartResult.
                var response = state.GetCurrentState() as NodeServerDeviceRecordTask;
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
            // Publishes a clone of the current progress with StageStart, an empty GUID, 0 and a
            // one-item list holding this task's RetranslatorId.
            var pr = GetProgress<StartTranslatorProgressData>();
            var progr = BpProgressData.Clone(pr);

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

            // V0 layout after the base data: time, device, channel, record, retranslator id,
            // device name and channel name. DeserializeInternal reads the values in exactly this
            // order.
            bw.Write(VersionMark_V0);

            // сериализуем данные:
            bw.Write(_time);
            bw.WriteObject(_device);
            bw.WriteObject(_channel);
            bw.WriteObject(_record);
            bw.WriteObject(RetranslatorId);
            bw.Write(_deviceName);
            bw.Write(_channelName);
        }

        protected NodeServerDeviceRecordTask(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

            var version = br.ReadString();
            // Only "V0" is accepted; any other mark throws DeserializeVersionException.
            if (version == VersionMark_V0)
            {
                _time = br.ReadTimeSpan();
                _device = br.ReadObject<MarshalDevice>();
                _channel = br.ReadObject<MarshalChannel>();
                _record = br.ReadObject<MarshalDeviceRecord>();
                _retranslatorId = br.ReadObject<RetranslatorId>();
                _deviceName = br.ReadString();
                _channelName = br.ReadString();
            }
            else
            {
                throw new GARVOLIX.Exceptions.DeserializeVersionException(GetType(), typeof(NodeServerDeviceRecordTask), version);
            }
        }

        #endregion

        #region Клонирование

        public override BizTask Clone(BpCloneContext cloneContext)
        {
            return new NodeServerDeviceRecordTask(this, cloneContext);
        }

        /// <summary>
        /// Конструктор для создания копии объекта для отправки клиенту или для сервера
        /// при клонировании копируются входные данные задачи
        /// </summary>
        /// <param name="origin">Объект, копия которого создается</param>
        /// <param name="cloneContext">Для клиента или сервера копируются входные данные задачи</param>
        public NodeServerDeviceRecordTask(NodeServerDeviceRecordTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            // копируем наши данные, необходимые только для работы сервера
            // наши созданные данные не копируем - они не нужны
            if ((cloneContext == BpCloneContext.SendOnServer))
            {
                // The inputs are copied only for the server context; other copies keep them at
                // their defaults.
                _device = origin._device;
                _channel = origin._channel;
                _record = origin._record;
                _time = origin._time;
                _retranslatorId = origin._retranslatorId;
            }
            // The names are copied in every context because the stage descriptions need them.
            _deviceName = origin._deviceName;
            _channelName = origin._channelName;
        }

        #endregion

        #region Реализация BizTask

        public override string GetTaskDescription()
        {
            return TaskResources.NodeServerDeviceRecordTask_FileTranslation;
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
                    // The resource format gets the device name first and the channel name second.
                    return string.Format(TaskResources.NodeServerDeviceRecordTask_StartingArchiveTranslationDevice, _deviceName, _channelName);
                case StageExecute:
                    return string.Format(TaskResources.NodeServerDeviceRecordTask_ThereTranslationArchiveFromDevice, _deviceName, _channelName);

                default:
                    // An unknown stage id is returned as the description itself.
                    return Progress.StageId;
            }
        }
        #endregion
    }
}
