using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Core.Tasks.Messages;
using GARVOLIX.TaskServer.Core.Tasks.Messages.Satellite;
using GARVOLIX.TaskServer.Core.Tasks.Messages.Satellite.ArchiveCleaners;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.Core;
using Ninject;

namespace GARVOLIX.TaskServer.Messages.Nodes.Satellite.ArchiveCleaners
{
    /// <summary>
    /// Обработчик сообщения ArchiveFolderCleanerSnmClientMessage на SNM.
    /// </summary>
    public class ArchiveFolderCleanerSnmClientHandler : IServerNodeMessageHandler
    {
        private readonly IArchiveCleanerFoldersHolder _archiveCleanerFoldersHolder = IoCServiceServer.Instance.Get<IArchiveCleanerFoldersHolder>();

        #region IServerNodeMessageHandler
        /// <summary>
        /// Добавить информацию об обработанных на satellite папках, которые содержались в очереди на удаление ColdArchive.
        /// </summary>
        /// <param name="message">SendFoldersMessage</param>
        public void SetParameters(MessageBase message)
        {
            // Only a secondary server sends its folders, so the primary never drains its own
            // holder into an outgoing message.
            if (TaskDispatcher.Instance.NodeInformation.NodeType == BpRunningNode.Type.Satellite)
            {
                var sendMessage = (ArchiveCleanerFoldersServerNodeMessage)message;
                // DequeueAll empties the holder, so each processed folder is reported once; if
                // this message is then lost, those folders are not resent.
                sendMessage.Folders = _archiveCleanerFoldersHolder.DequeueAll();
            }
        }

        /// <summary>
        /// Обновить на node информацию об обработанных на satellite папках, которые содержались в очереди на удаление ColdArchive.
        /// </summary>
        public void ProcessMessage(MessageBase message)
        {
            // Only the primary server merges the reported folders; on any other node the message
            // is ignored.
            if (TaskDispatcher.Instance.NodeInformation.NodeType == BpRunningNode.Type.MainServer)
            {
                var sendMessage = (ArchiveCleanerFoldersServerNodeMessage)message;
                // AddOrUpdate lets a folder reported again by a later message overwrite the
                // earlier entry instead of duplicating it.
                _archiveCleanerFoldersHolder.AddOrUpdate(sendMessage.Folders);
            }
        }

        #endregion

        #region IMessageHandler
        /// <summary>
        /// GetNewInstance
        /// </summary>
        /// <returns>ArchiveCleanerFoldersServerNodeMessage</returns>
        public MessageBase GetNewInstance()
        {
            return new ArchiveCleanerFoldersServerNodeMessage();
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
