/*
 * Carries archive events, recorded files and queued ring-cleaning folders from a satellite to the
 * main server. On a satellite, SetParameters copies the events and files flagged IsSendFromNode
 * into the message and drains the cleaner's queue. It then clears the flag on all of them, so the
 * next call sends only items flagged again. On the main server, ProcessMessage merges the received
 * events and files into the archive manager and starts a cleaning run for each received folder.
 * The node type decides which side runs; on other node types both methods do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.TaskServer.ArchiveService.Manager;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Core.Tasks.Messages;
using GARVOLIX.TaskServer.Core.Tasks.Messages.Satellite;
using GARVOLIX.TaskServer.Core.Tasks.Messages.Satellite.ArchiveCleaners;
using GARVOLIX.TaskServer.Core.Tasks.Messages.Satellite.TrackDynamicThreads;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using Ninject;
using GARVOLIX.TaskServer.ArchiveService.Manager.Interfaces;

namespace GARVOLIX.TaskServer.Messages.Nodes.Satellite.TrackDynamicThreads
{
    /// <summary>
    /// Обработчик сообщения TrackEventsThreadsSnmClientMessage на SNM.
    /// </summary>
    public class TrackEventsThreadsSnmClientHandler : IServerNodeMessageHandler
    {
        private readonly IArchiveManager _archiveManager = IoCServiceServer.Instance.Get<IArchiveManager>();

        #region IServerNodeMessageHandler
        /// <summary>
        /// SetParameters
        /// </summary>
        /// <param name="message">TrackEventsThreadsSnmClientMessage</param>
        public void SetParameters(MessageBase message)
        {
            // Only a satellite fills the message; on any other node type it leaves with the
            // properties it was created with.
            if (TaskDispatcher.Instance.NodeInformation.NodeType == BpRunningNode.Type.Satellite)
            {
                IArchiveManager archiveManager = IoCServiceServer.Instance.Get<IArchiveManager>();
                IArchiveCleanerFileQueueManager archiveCleanerFileQueueManager = IoCServiceServer.Instance.Get<IArchiveCleanerFileQueueManager>();
                TrackEventsThreadsServerNodeMessage sendMessage = (TrackEventsThreadsServerNodeMessage)message;
                List<MarshalArchiveEvent> events = archiveManager.GetEvents();
                List<MarshalRecordFile> files = archiveManager.GetFiles();
                // The filtering must happen before the flags are reset below; in the other order
                // both lists would always be empty.
                sendMessage.Events = events.Where(e => e.IsSendFromNode).ToList();
                sendMessage.Files = files.Where(f => f.IsSendFromNode).ToList();
                // Entries are taken out of the cleaner's queue here, so each one is handed to this
                // message and not to a later one.
                sendMessage.CleanByRingFiles = archiveCleanerFileQueueManager.DequeueAll();
                // Resets the flag on every event and file, not only those sent. Example: events A
                // (flagged) and B (unflagged) give Events = [A], and afterwards both are
                // unflagged.
                events.ForEach(f => f.IsSendFromNode = false);
                files.ForEach(f => f.IsSendFromNode = false);
            }
        }

        /// <summary>
        /// ProcessMessage
        /// </summary>
        /// <param name="message">TrackEventsThreadsServerNodeMessage</param>
        public void ProcessMessage(MessageBase message)
        {
            // Only the main server applies incoming data; a satellite receiving this message
            // ignores it.
            if (TaskDispatcher.Instance.NodeInformation.NodeType == BpRunningNode.Type.MainServer)
            {
                IArchiveManager archiveManager = IoCServiceServer.Instance.Get<IArchiveManager>();
                IArchiveCleanerFileQueueManager archiveCleanerFileQueueManager = IoCServiceServer.Instance.Get<IArchiveCleanerFileQueueManager>();
                TrackEventsThreadsServerNodeMessage sendMessage = (TrackEventsThreadsServerNodeMessage)message;
                // Events and files go to the archive manager together in one update call.
                archiveManager.UpdateEventsFromNodes(sendMessage.Events, sendMessage.Files);
                foreach (String folderForCleaning in sendMessage.CleanByRingFiles)
                {
                    // Each folder sent by the satellite gets its own cleaning run; the loop does
                    // not wait on the result of StartAsync.
                    archiveCleanerFileQueueManager.StartAsync(folderForCleaning);
                }
            }
        }
        #endregion

        #region IMessageHandler
        /// <summary>
        /// GetNewInstance
        /// </summary>
        /// <returns>TrackEventsThreadsServerNodeMessage</returns>
        public MessageBase GetNewInstance()
        {
            // Returns the type that both SetParameters and ProcessMessage cast to.
            return new TrackEventsThreadsServerNodeMessage();
        }

        /// <summary>
        /// OnSkip
        /// </summary>
        /// <param name="message">MessageBase</param>
        public void OnSkip(MessageBase message)
        {
        }

        /// <summary>
        /// OnError
        /// </summary>
        /// <param name="message">MessageBase</param>
        public void OnError(MessageBase message)
        {
        }
        #endregion
    }
}
