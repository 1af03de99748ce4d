/*
 * Answers a GetRecordingMessage by building two channel-state sets from the archive manager, one
 * for recording channels and one for pre-recording channels, each tied to the current server.
 * ProcessMessage is empty, so the handler only acts when parameters are set.
 */
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.MarshalObjects.Tasks.Messages.ClientServer;
using GARVOLIX.TaskServer.ArchiveService.Manager.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.ArchiveService.Manager;
using Ninject;

namespace GARVOLIX.TaskServer.Messages.Nodes.ClientServer
{
    /// <summary>
    /// Обработчик сообщения GetRecordingSnmClientMessage на SNM.
    /// </summary>
    public class GetRecordingSnmClientHandler : IMessageHandler
    {
        /// <summary>
        /// Resolved from the IoC container when the handler instance is created; both channel lists
        /// are read from it.
        /// </summary>
        private readonly IArchiveManager _archiveManager = IoCServiceServer.Instance.Get<IArchiveManager>();

        #region IMessageHandler
        /// <summary>
        /// Вренуть изменение состояния каналов записи на клиента.
        /// </summary>
        public void SetParameters(MessageBase message)
        {
            // The cast fails with InvalidCastException for any other message type.
            var recordingMessage = (GetRecordingMessage)message;
            recordingMessage.RecordingChannels = new MarshalObjects.RecordingChannelState.RecordingChannels(
                ServerNodeParameters.Instance.CurrentServer, _archiveManager.RecordingChannels);
            recordingMessage.PreRecordingChannels = new MarshalObjects.RecordingChannelState.RecordingChannels(
                ServerNodeParameters.Instance.CurrentServer, _archiveManager.PreRecordingChannels);
        }

        public void ProcessMessage(MessageBase message)
        {
        }
        #endregion

        public MessageBase GetNewInstance()
        {
            // Returns the same type that SetParameters casts to, so instances made here pass that
            // cast.
            return new GARVOLIX.MarshalObjects.Tasks.Messages.ClientServer.GetRecordingMessage();
        }
    }
}
