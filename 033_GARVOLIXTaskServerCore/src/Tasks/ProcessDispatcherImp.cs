/*
 * Implements IProcessDispatcher by passing every call straight to a shared singleton and keeps no
 * state. Task running, messaging, aborting, clean-up and restarting go to
 * TaskDispatcherClientAdapter.Instance, and the two database methods go to
 * TaskStatusHolder.Instance. Behaviour therefore depends entirely on which adapter was installed
 * and initialised.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.TaskServer.Core.Tasks.Messages;
using TaskMsg = GARVOLIX.MarshalObjects.Tasks.TaskMsg;
using GARVOLIX.TaskServer.Interface;

namespace GARVOLIX.TaskServer.Core.Tasks
{
    public class ProcessDispatcherImp : IProcessDispatcher
    {
        #region IProcessDispatcher Members

        /// <summary>
        /// Unlike ExecuteTask, this returns nothing, so callers such as NonImmediateTaskSender must
        /// learn the outcome through a separate completion report.
        /// </summary>
        public void StartTask(BizTask task)
        {
            TaskDispatcherClientAdapter.Instance.StartTask(task);                
        }

        public BizTask ExecuteTask(BizTask task)
        {
            return TaskDispatcherClientAdapter.Instance.ExecuteTask(task);
        }

        /// <summary>
        /// Messages stay a raw byte array here; decoding them and building the reply happen in the
        /// adapter's message dispatcher.
        /// </summary>
        public byte[] ProcessMessages(byte[] messages)
        {
            return TaskDispatcherClientAdapter.Instance.ProcessMessages(messages);
        }

        public void AbortTask(Guid taskGuid)
        {
            TaskDispatcherClientAdapter.Instance.AbortTask(taskGuid);
        }

        public void CleanUpTask(Guid taskGuid)
        {
            TaskDispatcherClientAdapter.Instance.CleanUpTask(taskGuid);
        }

        public TaskMsg.SendTaskMsgResult SendTaskMsg(Guid taskGuid, TaskMsg.BpMsg msg)
        {
            return TaskDispatcherClientAdapter.Instance.SendTaskMsg(taskGuid, msg);
        }

        public void SaveTaskInDatabase(BizTask task)
        {
            TaskStatusHolder.Instance.SaveTaskInDatabase(task);
        }

        public List<BizTask> GetAllTaskFromDatabase()
        {
            return TaskStatusHolder.Instance.GetAllTaskFromDatabase();
        }

        public void RestartTask(BizTask task)
        {
            TaskDispatcherClientAdapter.Instance.RestartTask(task);
        }

        public void AbortAndRemoveTask(BizTask task)
        {
            TaskDispatcherClientAdapter.Instance.AbortAndRemoveTask(task);
        }

        #endregion
    }
}
