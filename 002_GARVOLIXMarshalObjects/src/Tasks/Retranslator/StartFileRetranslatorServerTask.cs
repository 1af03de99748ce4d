using GARVOLIX.MarshalObjects.Marshal.Retranslator;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.Exceptions;
using System;

namespace GARVOLIX.MarshalObjects.Tasks.Retranslator
{
    /// <summary>
    /// Задача запуска передачи FLV на ретранслятор
    /// </summary>
    [Serializable]
    public class StartFileRetranslatorServerTask : ClientServerBizTask
    {
        public const string ID = "StartFileRetranslatorServerTask";
        private const string VersionMark_V0 = "V0";

        /// <summary>
        /// Информация для передачи файла.
        /// </summary>
        private MarshalStartFileInfo _startFileInfo;

        /// <summary>
        /// Информация для передачи файла.
        /// </summary>
        public MarshalStartFileInfo StartFileInfo
        {
            get { return _startFileInfo; }
        }
        
        /// <summary>
        /// Результаты запроса на запуск передачи flv.
        /// </summary>
        public StartRetranslatorResult ResultEx
        {
            get
            {
                // ResultEx is null when no result is set or the result holds another type.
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
        protected StartFileRetranslatorServerTask(string serverId, string clientIp, Guid threadId)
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
        /// <param name="startFileInfo">Информация для передачи файла</param>
        /// <param name="clientIp">IP-адрес</param>
        /// <param name="threadId">Id потока</param>
        public StartFileRetranslatorServerTask(string serverId, MarshalStartFileInfo startFileInfo, string clientIp, Guid threadId)
            : this(serverId, clientIp, threadId)
        {
            _startFileInfo = startFileInfo;
        }

        /// <summary>
        /// Возвращает результат запроса запуска передачи flv на видеосервере
        /// </summary>
        /// <param name="serverId">Ид сервера</param>
        /// <param name="startTraslationInfo">Информация для передачи файла</param>
        /// <param name="clientIp">IP-адрес</param>
        /// <param name="threadId">Id потока</param>
        public static StartRetranslatorResult RunSync(string serverId, MarshalStartFileInfo startTraslationInfo, string clientIp, Guid threadId)
        {
            var task = new StartFileRetranslatorServerTask(serverId, startTraslationInfo, clientIp, threadId);
            // Run blocks until the task completes; ResultEx may still be null.
            return task.Run<StartFileRetranslatorServerTask>().ResultEx;
        }

        #region Overrides of BpTask

        /// <summary>
        /// Сериализация.
        /// </summary>
        /// <param name="bw">BinaryWriteк.</param>
        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            // Write order must match the reads in DeserializeInternal: file info, thread id, then
            // IP.
            base.SerializeInternal(bw);
            bw.Write(VersionMark_V0);
            bw.WriteObject(StartFileInfo);
            bw.Write(ThreadId);
            bw.Write(ClientIp);
        }

        /// <summary>
        /// Десериализация.
        /// </summary>
        protected StartFileRetranslatorServerTask(SerializationInfo info, StreamingContext context)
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
                        _startFileInfo = br.ReadObject<MarshalStartFileInfo>();
                        _threadId = br.ReadGuid();
                        _clientIp = br.ReadString();
                        break;
                    }
                default:
                    {
                        throw new DeserializeVersionException(GetType(), typeof(StartFileRetranslatorServerTask), version);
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
            return new StartFileRetranslatorServerTask(this, cloneContext);
        }

        /// <summary>
        /// Конструктор копирования.
        /// </summary>
        /// <param name="origin">Task, который необходимо скопировать.</param>
        /// <param name="cloneContext"></param>
        public StartFileRetranslatorServerTask(StartFileRetranslatorServerTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            // All fields are copied only for sending to the server; in any other context the copy
            // has an empty Guid and null file info and IP.
            if (cloneContext == BpCloneContext.SendOnServer)
            {
                _startFileInfo = origin.StartFileInfo;
                _threadId = origin._threadId;
                _clientIp = origin._clientIp;
            }
        }

        #endregion Implementation of ICloneable
    }
}
