/*
 * Holds one process-wide adapter that forwards task operations to a ServerTaskDispatcher and
 * message batches to a ServerMessageDispatcher. Intialize must run before any other method,
 * because every call dereferences the fields it sets. The methods are virtual, so a subclass can
 * replace single operations.
 */
using System;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.TaskServer.Core.Tasks.Messages;
using TaskMsg = GARVOLIX.MarshalObjects.Tasks.TaskMsg;
using GARVOLIX.TaskServer.Interface;

namespace GARVOLIX.TaskServer.Core.Tasks
{
    public class TaskDispatcherClientAdapter
    {
	    private static TaskDispatcherClientAdapter _instance;
	    
	    public static TaskDispatcherClientAdapter Instance
	    {
		    get
		    {
			    return _instance;
		    }
		    set
		    {
			    // Only the first non-null assignment sticks and later sets are silently ignored.
			    // Instance returns null until that first assignment.
			    if (_instance == null)
				    _instance = value;
		    }
	    }

	    protected ServerTaskDispatcher _dispatcher;
        protected ServerMessageDispatcher _messageDispatcher;

        public virtual void Intialize(ServerTaskDispatcher dispatcher)
        {
            _dispatcher = dispatcher;
            // The message dispatcher singleton is captured here, so a later replacement of
            // ServerMessageDispatcher.Instance is not seen by this adapter.
            _messageDispatcher = ServerMessageDispatcher.Instance;
        }

        public virtual BizTask ExecuteTask(BizTask task)
        {
            return _dispatcher.RunTask(task);
        }

        public virtual void StartTask(BizTask task)
        {
            _dispatcher.StartTask(task);
        }

        public virtual Byte[] ProcessMessages(Byte[] messages)
        {
            return _messageDispatcher.ProcessMessages(messages);
        }

        /// <summary>
        /// Throws InvalidCastException unless the dispatcher passed to Intialize is a
        /// TaskDispatcher.
        /// </summary>
        public virtual void CleanUpTask(Guid taskGuid)
        {
            ((TaskDispatcher)_dispatcher).CleanUpTask(taskGuid);
        }

        public virtual void AbortTask(Guid taskGuid)
        {
            _dispatcher.AbortTask(taskGuid);
        }

        public virtual TaskMsg.SendTaskMsgResult SendTaskMsg(Guid taskGuid, TaskMsg.BpMsg msg)
        {
            return _dispatcher.SendTaskMsg(taskGuid, msg);
        }

        public virtual void RestartTask(BizTask task)
        {
            _dispatcher.RestartTask(task);
        }

        public virtual void AbortAndRemoveTask(BizTask task)
        {
            _dispatcher.AbortAndRemoveTask(task);
        }
    }
}
