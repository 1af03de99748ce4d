using System;
using System.Runtime.Serialization;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Tasks.Resources;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.MarshalObjects.Tasks
{
    /// <summary>
    /// <para>Задача, обеспечивающая передачу задачи от клиента серверу на удаленный сервер для выполнения.</para>
    /// </summary>
    [Serializable]
    public abstract class ClientServerBizTask : BizTask, IClientServerBizTask
    {
        /// <summary>
        /// Written after the base fields and checked on read; any other mark makes
        /// DeserializeInternal throw.
        /// </summary>
        protected const string VersionMark_V0 = "V0";

        protected bool _sendOnServer = true;
        protected bool _dontChangeServerNode = false;
        protected bool _callServerAsynchronously = false;
        protected string _serverId = string.Empty;

        protected ClientServerBizTask(string taskTypeId, string serverId)
            : base(taskTypeId)
        {
            _serverId = serverId;
        }

        /// <summary>
        /// Flags and _serverId are copied, so a clone targets the same server as its origin.
        /// </summary>
        protected ClientServerBizTask(ClientServerBizTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            _sendOnServer = origin._sendOnServer;
            _dontChangeServerNode = origin._dontChangeServerNode;
            _callServerAsynchronously = origin._callServerAsynchronously;
            _serverId = origin._serverId;
        }

        /// <summary>
        /// Запрос на асинхронное выполнение задачи на сервере.
        /// </summary>
        public void SetNetworkAsync()
        {
            _callServerAsynchronously = true;
        }

        /// <summary>
        /// Запрос на синхронное выполнение задачи на сервере.
        /// </summary>
        public void SetNetworkSync()
        {
            _callServerAsynchronously = false;
        }

        /// <summary>
        /// Если стоит этот флаг, то выполнятся задача таким образом:
        /// - вызов OnStart
        /// - Отправка на сервер, выполнение на сервере с учетом установленных SetNetworkAsync / SetNetworkSync
        /// - вызов OnFinished
        /// 
        /// с учетом хостовой ноды на сервер отправлен не будет
        /// </summary>
        public void SetDontChangeServerNode()
        {
            // Set-only: nothing in this class clears the flag once it is set.
            _dontChangeServerNode = true;
        }

        /// <summary>
        /// Флаг, установка которого в значение false, заставляет задачу выполнятся 
        /// локально у клиента, без переадресации на удаленный сервер.
        /// 
        /// ВНИМАНИЕ! Принципа работы задачи не меняется: вызовы Init, OnStart, OnFinished и Cancel выполняются на клиенте;
        /// но вместо Execute выполняется метод ExecuteOnClient
        /// </summary>
        public bool SendOnServer
        {
            get { return _sendOnServer; }
            set { _sendOnServer = value; }
        }

        BizTask IClientServerBizTask.Task
        {
            get { return this; }
        }

        bool IClientServerBizTask.DontChangeServerNode
        {
            get { return _dontChangeServerNode; }
        }

        bool IClientServerBizTask.CallServerAsynchronously
        {
            get { return _callServerAsynchronously; }
            set { _callServerAsynchronously = value; }
        }

        string IClientServerBizTask.ServerId
        {
            get { return _serverId; }
        }

        #region Compression-related
        #region Serialization

        /// <summary>
        /// Сериализация
        /// </summary>
        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            // Base fields first, then the version mark, then the three flags; DeserializeInternal
            // reads in exactly this order.
            base.SerializeInternal(bw);

            {   // Версия структуры
                bw.Write(VersionMark_V0);
            }

            // Adding a flag needs a new version mark and a matching branch on read, or older data
            // stops reading.
            bw.Write(_sendOnServer);
            bw.Write(_dontChangeServerNode);
            bw.Write(_callServerAsynchronously);
        }

        #endregion

        #region Desrialization
        protected ClientServerBizTask(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        /// <summary>
        /// Десериализация
        /// </summary>
        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            // The mark must be read after the base fields, since that is where SerializeInternal
            // put it.
            base.DeserializeInternal(br);

            var ver = br.ReadString();
            if (ver == VersionMark_V0)
            {
                _sendOnServer = br.ReadBoolean();
                _dontChangeServerNode = br.ReadBoolean();
                _callServerAsynchronously = br.ReadBoolean();
            }
            else
            {
                // Unknown marks are rejected rather than skipped, because the reader cannot know
                // how many bytes to pass over.
                throw new GARVOLIX.Exceptions.DeserializeVersionException(GetType(), typeof(ClientServerBizTask), ver);
            }
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Расширенная версия, хранит все технические свойства клиент-серверных задач
    /// </summary>
    [Serializable]
    public abstract class DynamicClientServerBizTask : ClientServerBizTask
    {
        #region public Properties

        /// <summary>
        /// Максимальное количество одновременных задач на ноде
        /// </summary>
        public int MaxTaskOnNode;

        /// <summary>
        /// Ожидать запуск ноды задачи
        /// </summary>
        public bool IsWaitRunDynamicNode;

        /// <summary>
        /// Идентификатор сервера в базе данных
        /// </summary>
        public string ServerId;

        /// <summary>
        /// Идентификатор производителя видеосервера
        /// </summary>
        public int VendorId;

        #endregion

        #region clone & ctor
        /// <summary>
        /// Defaults: at most 10 tasks per node, and wait for the node to start.
        /// </summary>
        protected DynamicClientServerBizTask(string taskTypeId, string serverId)
            : base(taskTypeId, serverId)
        {
            MaxTaskOnNode = 10;
            IsWaitRunDynamicNode = true;
        }

        protected DynamicClientServerBizTask(DynamicClientServerBizTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            MaxTaskOnNode = origin.MaxTaskOnNode;
            IsWaitRunDynamicNode = origin.IsWaitRunDynamicNode;
            ServerId = origin.ServerId;
            VendorId = origin.VendorId;
        }
        #endregion

        #region Serialization
        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);

            // Written with no version mark of its own; the order VendorId, MaxTaskOnNode,
            // IsWaitRunDynamicNode, ServerId is fixed by DeserializeInternal.
            bw.Write(VendorId);
            bw.Write(MaxTaskOnNode);
            bw.Write(IsWaitRunDynamicNode);
            bw.Write(ServerId);
        }
        #endregion

        #region Desrialization
        protected DynamicClientServerBizTask(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br);

            VendorId = br.ReadInt32();
            MaxTaskOnNode = br.ReadInt32();
            IsWaitRunDynamicNode = br.ReadBoolean();
            ServerId = br.ReadString();
        }
        #endregion
    }
}
