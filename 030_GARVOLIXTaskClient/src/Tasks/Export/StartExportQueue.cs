/*
 * Resumes this client's queued export tasks on satellite servers, once at start-up and again when
 * a server comes back online. Start walks the active satellites, and the NodeStateChanged
 * subscription made in the constructor feeds ServerNodeStateExecute; both reach
 * StartTasksOnServer. That method first tries to restart an existing client-side task for each
 * waiting export server task, and launches a new ClientExportServerTask only when no message was
 * delivered.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.MarshalObjects.Tasks.Export;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Core.Tasks;
using GARVOLIX.TaskClient.Tasks.Export.Messages;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskClient.Tasks.Export
{
    using NodeStateChanged = GARVOLIX.MarshalObjects.Tasks.Events.ClientServer.NodeStateChanged;

    public class StartExportQueue : IStartExportQueue, IEventConsumer
    {
        private bool _isStarted;
        /// <summary>
        /// Subscription to receive NodeStateChanged events.
        /// </summary>
        private EventSubscription _eventProducer;
        /// <summary>
        /// Holds the latest deactivation time per server id. Each deactivation overwrites the
        /// entry, and reactivation does not remove it, so a later activation is compared against
        /// the last recorded drop.
        /// </summary>
        private readonly ConcurrentDictionary<string, DateTime> _lastDeactivationTime = new ConcurrentDictionary<string, DateTime>();
        /// <summary>
        /// Only a reconnection later than this after a deactivation counts as a real outage. The
        /// comparison is strict, so a gap of exactly 5 seconds does not trigger a restart.
        /// </summary>
        private static readonly TimeSpan ServerTrueDisconnectTime = TimeSpan.FromSeconds(5);


        public StartExportQueue()
        {
            _eventProducer = EventProducer.Instance.Subscribe(this);
        }


        public void Start()
        {
            // Only the first call on an instance walks the satellites; later calls return at once.
            if (_isStarted)
                return;
            _isStarted = true;

            var serverIds = ServerHolder.Instance.GetActiveSatellites().Values.Select(x => x.ServerId);
            foreach (var serverId in serverIds)
            {
                StartTasksOnServer(serverId);
            }
        }

        private void StartTasksOnServer(string serverId)
        {
            // Keeps queued client-server tasks for this client id whose result is either absent or
            // not failed or interrupted.
            var tasks = TaskDispatcher.Instance.GetAllTaskFromDatabase(serverId)
                .Where(task => task is QueueClientServerBizTask
                               && task.Status == BpStatus.WaitInQueue
                               && ((task.Result == null) || (!task.Result.IsFailedOrInterrupted))
                               && ((QueueClientServerBizTask)task).BpClientWaitData.ClientId == ClientParameters.GetClientId());

            var serverTasks = tasks.OfType<ExportServerTask>().ToList();

            foreach (var serverTask in serverTasks)
            {
                // The existing client task is sent a restart message. A new client export run is
                // started for the server task only if no task received that message.
                var isSuccess = SentMessageOnClientExport(serverTask, new ExportRestartOnClientMsg());
                if (!isSuccess)
                    ClientExportServerTask.RunAsync(serverId, serverTask.PackInfo, serverTask.DirectoryOnClient, serverTask);
            }
        }

        public void ConsumeEvent(EventDataBase eventData)
        {
            eventData.Consume<NodeStateChanged>(ServerNodeStateExecute);
        }

        private void ServerNodeStateExecute(NodeStateChanged eventData)
        {
            if (eventData.IsActive)
            {
                DateTime lastDeactivationTime;
                // Example: a drop at 10:00:00 followed by activation at 10:00:03 leaves the tasks
                // alone, while activation at 10:00:07 restarts them.
                if (_lastDeactivationTime.TryGetValue(eventData.ServerId, out lastDeactivationTime))
                {
                    if ((DateTime.Now - lastDeactivationTime) > ServerTrueDisconnectTime)
                    {
                        Logger.Debug(TaskResources.StartExportQueue_ServerWasUnreachable, ServerTrueDisconnectTime.TotalSeconds.ToString());
                        StartTasksOnServer(eventData.ServerId);
                    }
                }
                else
                {
                    // A server with no recorded deactivation is treated as newly available.
                    StartTasksOnServer(eventData.ServerId);
                }
            }
            else
            {
                _lastDeactivationTime.AddOrUpdate(eventData.ServerId, DateTime.Now, (s, time) => DateTime.Now);
            }
        }

        private bool SentMessageOnClientExport(BizTask bizTask, BpMsg bpMsg)
        {
            var taskDispatcher = TaskDispatcher.Instance as ClientTaskDispatcher;
            // Returning false here makes StartTasksOnServer fall back to starting a new client
            // task.
            if (taskDispatcher == null)
                return false;

            //Find client task

            var serverTask = bizTask as ExportServerTask;
            if (serverTask == null)
                return false;

            var clientTask = taskDispatcher.OfType<ClientExportServerTask>().FirstOrDefault(t => t.ServerTaskId == serverTask.Id);
            if (clientTask == null)
                return false;

            var result = taskDispatcher.SendTaskMsg(clientTask.Id, bpMsg);
            // Any outcome other than NotFound counts as delivered, so the caller does not start a
            // second client task.
            return result != SendTaskMsgResult.NotFound;
        }
    }
}
