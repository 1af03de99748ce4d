/*
 * Client-server task that also carries client wait data built from a client id. Its serialized
 * part follows the ClientServerBizTask part and has its own marker, so the stream reads: base task
 * data, "V0" and three flags, then "V0" again and the wait data object. DeserializeInternal
 * consumes the same sequence and throws on any marker other than V0.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;

namespace GARVOLIX.MarshalObjects.Tasks
{
    /// <summary>
    /// Задача, обеспечивающая передачу задачи от клиента серверу на удаленный сервер для выполнения.
    /// В нее добавлена инфа о тайм-аутах и об очереди на выполнение задач на клиенте
    /// </summary>
    [Serializable]
    public abstract class QueueClientServerBizTask : ClientServerBizTask
    {
        /// <summary>
        /// Hides the constant of the same name in ClientServerBizTask; each class checks its own
        /// marker in DeserializeInternal.
        /// </summary>
        protected const string VersionMark_V0 = "V0";

        private BpClientWaitData _bpClientWaitData;

        public BpClientWaitData BpClientWaitData
        {
            get { return _bpClientWaitData; }
        }

        protected QueueClientServerBizTask(string taskTypeId, string serverId, string clientId)
            : base(taskTypeId, serverId)
        {
            _serverId = serverId;
            _bpClientWaitData = new BpClientWaitData(clientId);
        }

        protected QueueClientServerBizTask(QueueClientServerBizTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            // In every clone context, the clone holds the same BpClientWaitData value as its
            // origin rather than one built from a new client id.
            _bpClientWaitData = origin._bpClientWaitData;
        }

        #region Compression-related
        #region Serialization

        /// <summary>
        /// Сериализация
        /// </summary>
        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);

            {   // Версия структуры
                bw.Write(VersionMark_V0);
            }

            bw.WriteObject(_bpClientWaitData);
        }
        #endregion  // Serialization

        #region Desrialization
        protected QueueClientServerBizTask(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        /// <summary>
        /// Десериализация
        /// </summary>
        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

            var ver = br.ReadString();
            if (ver == VersionMark_V0)
            {
                _bpClientWaitData = br.ReadObject<BpClientWaitData>();
            }
            else
            {
                throw new GARVOLIX.Exceptions.DeserializeVersionException(GetType(), typeof(QueueClientServerBizTask), ver);
            }
        }
        #endregion  // Deserialization
        #endregion  // Compression-related
    }
}
