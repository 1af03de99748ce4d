/*
 * Describes a server-side request to stop a retranslation. The earlier run is identified by its
 * thread guid, and the client's local ip is carried for the execution log. RunSync runs the task
 * and returns its string result, while RunAsync switches to network-async mode and returns the
 * state object. Serialization writes a version mark, the guid and the ip after the base data and
 * reads them back in the same order; an unknown mark is rejected. Clones sent to the server keep
 * the guid and the ip.
 */
using System;
using System.Runtime.Serialization;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.CustomSerialization;

using TaskResources = GARVOLIX.MarshalObjects.Tasks.Resources.TaskResources;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.MarshalObjects.Tasks.Retranslator
{
    /// <summary>
    /// Серверная задача остановки ретрансляции.
    /// </summary>
    [Serializable]
    public class StopRetranslatorServerTask : ClientServerBizTask
    {        
        public const string ID = "RetranslatorStopServerTask"; 
        
        /// <summary>
        /// Мы используем рутинную последовательность версий с пометками V0, V1, и т.п.
        /// </summary>
        private const string VersionMark_V0 = "V0";
        /// <summary>
        /// Guid треда предыдущего запуска.
        /// </summary>
        private Guid _threadId;

        /// <summary>
        /// Локальный ip пользователя, посланного запрос (для фиксации его в логе исполнения).
        /// </summary>
        private string _clientIp;
       
        /// <summary>
        /// Результат выполнения задачи.
        /// </summary>
        public string ResultEx
        {
            // The string is returned only when Result is a BpResultData<string>. A null Result or
            // any other result type gives null.
            get { return (Result is BpResultData<string>) ? ((BpResultData<string>)Result).ResultObject : null; }
        }

        /// <summary>
        /// Guid треда предыдущего запуска.
        /// </summary>
        public Guid ThreadId
        {
            get { return _threadId; }
        }

        /// <summary>
        /// Локальный ip пользователя, посланного запрос (для фиксации его в логе исполнения).
        /// </summary>
        public string ClientIp
        {
            get { return _clientIp; }
        }      

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="clientIp"> Локальный ip пользователя, посланного запрос. </param>
        /// <param name="threadId">Guid треда предыдущего запуска.</param>
        public StopRetranslatorServerTask(string serverId, string clientIp, Guid threadId)
            : base(ID, serverId)
        {
            // Of the base flags, only _sendOnServer is set here. PopulateExceptions and TrackMode
            // keep the values the base constructor gives them.
            _clientIp = clientIp;
            _threadId = threadId;
            _sendOnServer = true;
        }

        /// <summary>
        /// Метод для запуска задачи.
        /// </summary>
        /// <param name="serverId"></param>
        /// <param name="clientIp"></param>
        /// <param name="threadId"></param>
        /// <returns></returns>
        public static string RunSync(string serverId, string clientIp, Guid threadId)
        {
            var task = new StopRetranslatorServerTask(serverId, clientIp, threadId);
            // The task returned by Run<T> is read through ResultEx, so a run that produced no
            // string result returns null.
            return task.Run<StopRetranslatorServerTask>().ResultEx;
        }

        /// <summary>
        /// Метод для запуска задачи.
        /// </summary>
        /// <param name="serverId"></param>
        /// <param name="clientIp"></param>
        /// <param name="threadId"></param>
        /// <returns></returns>
        public static BpExecuteState RunAsync(string serverId, string clientIp, Guid threadId)
        {
            var task = new StopRetranslatorServerTask(serverId, clientIp, threadId);
            // Network-async mode must be set before RunAsync starts the task, and the caller gets
            // the state object back.
            task.SetNetworkAsync();
            return task.RunAsync();
        }
       
        /// <summary>
        /// Сериализация.
        /// </summary>
        protected override void SerializeInternal(CustomBinaryWriter bw)
        {
            base.SerializeInternal(bw);
            // The order is fixed: base data, mark, guid, ip. DeserializeInternal reads exactly
            // this sequence.
            bw.Write(VersionMark_V0);
            bw.Write(ThreadId);            
            bw.Write(ClientIp);                      
        }

        
		protected StopRetranslatorServerTask(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

        /// <summary>
        /// Десериализация с контролем версий.
        /// </summary>
        /// <param name="br"></param>
        protected override void DeserializeInternal(CustomBinaryReader br)
        {
            base.DeserializeInternal(br); 
            string mark = br.ReadString();
            switch (mark)
            {
                // V0 is the only accepted layout. Any other mark, such as "V1", throws
                // DeserializeVersionException with the runtime type, this declaring type and the
                // mark.
                case VersionMark_V0:
                    _threadId = br.ReadGuid();
                    _clientIp = br.ReadString();
                    break;
                default:
                    throw new DeserializeVersionException(GetType(), typeof(StopRetranslatorServerTask), mark);
            }
        }

        /// <summary>
        /// Фабричный метод для создания задачи. Вызывать обязательно для конкретного типа задачи!
        /// Новый метод вызывается когда задача запускается - с разными параметрами.
        /// </summary>
        /// <returns></returns>
        public override BizTask Clone(BpCloneContext cloneContext)
        {
            return new StopRetranslatorServerTask(this, cloneContext);
        }

        /// <summary>
        /// Копирующий конструктор.
        /// </summary>
        /// <param name="origin"></param>
        /// <param name="cloneContext"></param>
        public StopRetranslatorServerTask(StopRetranslatorServerTask origin, BpCloneContext cloneContext)
            : base(origin, cloneContext)
        {
            // The guid and ip are copied only for SendOnServer clones. Other contexts leave a
            // default guid and a null ip.
            if (cloneContext == BpCloneContext.SendOnServer)
            {
                _threadId = origin._threadId;
                _clientIp = origin._clientIp;
            }
        }
    }
}
