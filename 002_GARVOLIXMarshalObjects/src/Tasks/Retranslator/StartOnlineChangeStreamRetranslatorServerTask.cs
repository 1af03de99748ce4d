using GARVOLIX.MarshalObjects.Marshal.Retranslator;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.Exceptions;
using System;

namespace GARVOLIX.MarshalObjects.Tasks.Retranslator
{
    /// <summary>
    /// Задача запуска online видеотрансляции с видеосервера
    /// </summary>
    [Serializable]
    public class StartOnlineChangeStreamRetranslatorServerTask : ClientServerBizTask
    {
        public const string ID = "StartOnlineChangeStreamRetranslatorServerTask";
        private const string VersionMark_V0 = "V0";

        /// <summary>
        /// Информация для создания трансляции из видеосообщений.
        /// </summary>
        private MarshalStartOnlineInfo _oldOnlineInfo;

        /// <summary>
        /// Информация для создания трансляции из видеосообщений.
        /// </summary>
        public MarshalStartOnlineInfo OldOnlineInfo
        {
            get { return _oldOnlineInfo; }
        }

        /// <summary>
        /// Информация для создания трансляции из видеосообщений.
        /// </summary>
        private MarshalStartOnlineInfo _newOnlineInfo;

        /// <summary>
        /// Информация для создания трансляции из видеосообщений.
        /// </summary>
        public MarshalStartOnlineInfo NewOnlineInfo
        {
            get { return _newOnlineInfo; }
        }

        /// <summary>
        /// Результаты запроса на запуск online видеотрансляции.
        /// </summary>
        public StartRetranslatorResult ResultEx
        {
            get
            {
                // Null when the result is missing or of another type.
                return Result is BpResultData<StartRetranslatorResult> ? (Result as BpResultData<StartRetranslatorResult>).ResultObject : null;
            }
        }

        /// <summary>
        /// Id потока
        /// </summary>
        private Guid _threadId;

        /// <summary>
        /// Id потока
        /// </summary>
        public Guid ThreadId
        {
            get { return _threadId; }
        }

        /// <summary>
        /// Ip адрес
        /// </summary>
        private string _clientIp;

        /// <summary>
        /// Ip адрес
        /// </summary>
        public string ClientIp
        {
            get { return _clientIp; }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="serverId">Ид сервера</param>
        /// <param name="clientIp">IP-адрес</param>
        /// <param name="threadId">Id потока</param>
        protected StartOnlineChangeStreamRetranslatorServerTask(string serverId, string clientIp, Guid threadId)
            : base(ID, serverId)
        {
            _clientIp = clientIp;
            _threadId = threadId;
            // Marks the task for execution on the server named by serverId.
            _sendOnServer = true;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="serverId">Ид сервера</param>
        /// <param name="oldOnlineInfo">Информация для создания трансляции из видеосообщений в кэше.</param>
        /// <param name="newOnlineInfo">Информация для создания трансляции из видеосообщений</param>
        /// <param name="clientIp">IP-адрес</param>
        /// <param name="threadId">Id потока</param>
        public StartOnlineChangeStreamRetranslatorServerTask(string serverId, MarshalStartOnlineInfo oldOnlineInfo, MarshalStartOnlineInfo newOnlineInfo, string clientIp, Guid threadId)
            : this(serverId, clientIp, threadId)
        {
            // Both the old and new stream info are sent so the server can switch from one stream
            // to the other.
            _oldOnlineInfo = oldOnlineInfo;
            _newOnlineInfo = newOnlineInfo;
        }

        /// <summary>
        /// Возвращает результат запроса запуска online видеотрансляции на видеосервере
        /// </summary>
        /// <param name="serverId">Ид сервера</param>
        /// <param name="oldOnlineInfo">Информация для создания трансляции из видеосообщений в кэше.</param>
        /// <param name="newOnlineInfo">Информация для создания трансляции из видеосообщений</param>
        /// <param name="clientIp">IP-адрес</param>
        /// <param name="threadId">Id потока</param>
        public static StartRetranslatorResult RunSync(string serverId, MarshalStartOnlineInfo oldOnlineInfo, MarshalStartOnlineInfo newOnlineInfo, string clientIp, Guid threadId)
        {
            var task = new StartOnlineChangeStreamRetranslatorServerTask(serverId, oldOnlineInfo, newOnlineInfo, clientIp, threadId);
            // Run blocks until the task completes; ResultEx may still be null.
            return task.Run<StartOnlineChangeStreamRetranslatorServerTask>().ResultEx;
        }

        #region Overrides of BpTask

        /// <summary>
        /// Сериализация.
        /// </summary>
        /// <param name="bw">BinaryWriteк.</param>
        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            // This layout puts thread id and IP before the two info objects, unlike the file and
            // record tasks; the reads must keep the same order.
            base.SerializeInternal(bw);
            bw.Write(VersionMark_V0);
            bw.Write(ThreadId);
            bw.Write(ClientIp);
            bw.WriteObject(OldOnlineInfo);
            bw.WriteObject(NewOnlineInfo);
        }

        /// <summary>
        /// Десериализация.
        /// </summary>
        protected StartOnlineChangeStreamRetranslatorServerTask(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        /// <summary>
        /// Десериализация.
        /// </summary>
        /// <param name="br">BinaryReader.</param>
        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

            var version = br.ReadString();
            switch (version)
            {
                case VersionMark_V0:
                    {
                        _threadId = br.ReadGuid();
                        _clientIp = br.ReadString();
                        _oldOnlineInfo = br.ReadObject<MarshalStartOnlineInfo>();
                        _newOnlineInfo = br.ReadObject<MarshalStartOnlineInfo>();
                        break;
                    }
                default:
                    {
                        throw new DeserializeVersionException(GetType(), typeof(StartOnlineChangeStreamRetranslatorServerTask), version);
                    }
            }
        }
        #endregion Overrides of BpTask

        #region Implementation of ICloneable

        /// <summary>
        /// Создает копию BpTask.
        /// </summary>
        /// <returns>Копия BpTask.</returns>
        public override BizTask Clone(BpCloneContext cloneContext)
        {
            return new StartOnlineChangeStreamRetranslatorServerTask(this, cloneContext);
        }

        /// <summary>
        /// Конструктор копирования.
        /// </summary>
        /// <param name="origin">Task, который необходимо скопировать.</param>
        /// <param name="cloneContext"></param>
        public StartOnlineChangeStreamRetranslatorServerTask(StartOnlineChangeStreamRetranslatorServerTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            // Fields are copied only for sending to the server; other clone contexts leave them at
            // defaults.
            if (cloneContext == BpCloneContext.SendOnServer)
            {
                _oldOnlineInfo = origin._oldOnlineInfo;
                _newOnlineInfo = origin._newOnlineInfo;
                _threadId = origin._threadId;
                _clientIp = origin._clientIp;
            }
        }

        #endregion Implementation of ICloneable
    }
}
