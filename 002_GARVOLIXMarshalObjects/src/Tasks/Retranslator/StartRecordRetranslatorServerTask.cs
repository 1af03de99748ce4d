using GARVOLIX.MarshalObjects.Marshal.Retranslator;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.Exceptions;
using System;

namespace GARVOLIX.MarshalObjects.Tasks.Retranslator
{
    /// <summary>
    /// Задача запроса на воспроизведения видеотрансляции с видеосервера
    /// </summary>
    [Serializable]
    public class StartRecordRetranslatorServerTask : ClientServerBizTask
    {
        public const string ID = "StartRecordRetranslatorServerTask";
        private const string VersionMark_V0 = "V0";

        /// <summary>
        /// Информация для воспроизведения трансляции на клиенте.
        /// </summary>
        private MarshalStartRecordInfo _startRecordInfo;

        /// <summary>
        /// Информация для воспроизведения трансляции на клиенте.
        /// </summary>
        public MarshalStartRecordInfo StartRecordInfo
        {
            get { return _startRecordInfo; }
        }
        
        /// <summary>
        /// Результаты запроса на воспроизведения видеотрансляции.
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
        protected StartRecordRetranslatorServerTask(string serverId, string clientIp, Guid threadId)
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
        /// <param name="startRecordInfo">Информация для создания трансляции из архива</param>
        /// <param name="clientIp">IP-адрес</param>
        /// <param name="threadId">Id потока</param>
        public StartRecordRetranslatorServerTask(string serverId, MarshalStartRecordInfo startRecordInfo, string clientIp, Guid threadId)
            : this(serverId, clientIp, threadId)
        {
            _startRecordInfo = startRecordInfo;
        }

        /// <summary>
        /// Возвращает результат запроса воспроизведения видеотрансляции на видеосервере
        /// </summary>
        /// <param name="serverId">Ид сервера</param>
        /// <param name="startTraslationInfo">Информация для воспроизведения трансляции</param>
        /// <param name="clientIp">IP-адрес</param>
        /// <param name="threadId">Id потока</param>
        public static StartRetranslatorResult RunSync(string serverId, MarshalStartRecordInfo startTraslationInfo, string clientIp, Guid threadId)
        {
            var task = new StartRecordRetranslatorServerTask(serverId, startTraslationInfo, clientIp, threadId);
            // Run blocks until the task completes; ResultEx may still be null.
            return task.Run<StartRecordRetranslatorServerTask>().ResultEx;
        }

        #region Overrides of BpTask

        /// <summary>
        /// Сериализация.
        /// </summary>
        /// <param name="bw">BinaryWriteк.</param>
        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            // Write order must match the reads: record info, thread id, then IP.
            base.SerializeInternal(bw);
            bw.Write(VersionMark_V0);
            bw.WriteObject(StartRecordInfo);
            bw.Write(ThreadId);
            bw.Write(ClientIp);
        }

        /// <summary>
        /// Десериализация.
        /// </summary>
        protected StartRecordRetranslatorServerTask(SerializationInfo info, StreamingContext context)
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
                        _startRecordInfo = br.ReadObject<MarshalStartRecordInfo>();
                        _threadId = br.ReadGuid();
                        _clientIp = br.ReadString();
                        break;
                    }
                default:
                    {
                        throw new DeserializeVersionException(GetType(), typeof(StartRecordRetranslatorServerTask), version);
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
            return new StartRecordRetranslatorServerTask(this, cloneContext);
        }

        /// <summary>
        /// Конструктор копирования.
        /// </summary>
        /// <param name="origin">Task, который необходимо скопировать.</param>
        /// <param name="cloneContext"></param>
        public StartRecordRetranslatorServerTask(StartRecordRetranslatorServerTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            // Fields are copied only for sending to the server; other clone contexts leave them at
            // defaults.
            if (cloneContext == BpCloneContext.SendOnServer)
            {
                _startRecordInfo = origin.StartRecordInfo;
                _threadId = origin._threadId;
                _clientIp = origin._clientIp;
            }
        }

        #endregion Implementation of ICloneable
    }
}
