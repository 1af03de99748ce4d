using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;
using GARVOLIX.MarshalObjects.Wcf;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskServer.Interface;

namespace GARVOLIX.TaskClient.Core.Wcf
{
    /// <summary>
    /// Client side of a node's task dispatcher ("ProcessDispatcher" service). Calls are forwarded
    /// one to one.
    /// </summary>
    public class ProcessDispatcherClientContract : ClientContract<IProcessDispatcher>, IProcessDispatcher
    {
        public ProcessDispatcherClientContract(NodeBaseMetadata server)
            : base(server, TransferMode.Buffered)
        {
        }

        protected override string WcfEndpointName
        {
            get { return NetworkConstants.ProcessDispatcher; }
        }

        public void StartTask(BizTask task)
        {
            wrapper.Execute(proxy => proxy.StartTask(task));
        }

        public BizTask ExecuteTask(BizTask task)
        {
            return wrapper.Execute(proxy => proxy.ExecuteTask(task));
        }

        public byte[] ProcessMessages(byte[] messages)
        {
            return wrapper.Execute(proxy => proxy.ProcessMessages(messages));
        }

        public void AbortTask(Guid taskGuid)
        {
            wrapper.Execute(proxy => proxy.AbortTask(taskGuid));
        }

        public void CleanUpTask(Guid taskGuid)
        {
            wrapper.Execute(proxy => proxy.CleanUpTask(taskGuid));
        }

        public SendTaskMsgResult SendTaskMsg(Guid taskGuid, BpMsg msg)
        {
            return wrapper.Execute(proxy => proxy.SendTaskMsg(taskGuid, msg));
        }

        public void SaveTaskInDatabase(BizTask task)
        {
            wrapper.Execute(proxy => proxy.SaveTaskInDatabase(task));
        }

        public List<BizTask> GetAllTaskFromDatabase()
        {
            return wrapper.Execute(proxy => proxy.GetAllTaskFromDatabase());
        }

        public void RestartTask(BizTask task)
        {
            wrapper.Execute(proxy => proxy.RestartTask(task));
        }

        public void AbortAndRemoveTask(BizTask task)
        {
            wrapper.Execute(proxy => proxy.AbortAndRemoveTask(task));
        }
    }
}
