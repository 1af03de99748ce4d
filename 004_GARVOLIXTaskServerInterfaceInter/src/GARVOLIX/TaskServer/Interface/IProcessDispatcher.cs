/*
 * WCF contract for starting, running, messaging, aborting, persisting and restarting BizTask
 * instances on the task server. Tasks are addressed either by the whole object or by their Guid.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Marshal.DataStream;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;

namespace GARVOLIX.TaskServer.Interface
{
    [ServiceContract]
    public interface IProcessDispatcher
    {
        [OperationContract]
        void StartTask(BizTask task);

        [OperationContract]
        BizTask ExecuteTask(BizTask task);

        /// <summary>
        /// Takes and returns raw byte arrays, so both ends must agree on the message encoding
        /// themselves.
        /// </summary>
        [OperationContract]
        byte[] ProcessMessages(byte[] messages);

        [OperationContract]
        void AbortTask(Guid taskGuid);

        [OperationContract]
        void CleanUpTask(Guid taskGuid);

        /// <summary>
        /// Returns a SendTaskMsgResult for the message sent to one task.
        /// </summary>
        [OperationContract]
        SendTaskMsgResult SendTaskMsg(Guid taskGuid, BpMsg msg);

        [OperationContract]
        void SaveTaskInDatabase(BizTask task);

        [OperationContract]
        List<BizTask> GetAllTaskFromDatabase();

        [OperationContract]
        void RestartTask(BizTask task);

        [OperationContract]
        void AbortAndRemoveTask(BizTask task);
    }
}
