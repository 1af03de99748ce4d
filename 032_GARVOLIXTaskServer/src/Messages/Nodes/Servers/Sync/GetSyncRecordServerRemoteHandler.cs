using GARVOLIX.TaskServer.Core;
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.TaskServer.Core.Sync;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Core.Tasks.Messages;
using GARVOLIX.TaskServer.Core.Tasks.Messages.Servers.Sync;
using Ninject;

namespace GARVOLIX.TaskServer.Messages.Nodes.Servers.Sync
{
    /// <summary>
    /// Обработчик сообщения GetSyncRecordServerRemoteMessage на remote server.
    /// </summary>
    public class GetSyncRecordServerRemoteHandler: IServerNodeMessageHandler
    {
        #region IServerNodeMessageHandler
        /// <summary>
        /// SetParameters
        /// </summary>
        /// <param name="message">GetSyncRecordServerRemoteMessage</param>
        public void SetParameters(MessageBase message)
        {
        }

        /// <summary>
        /// Заполнить информацией о синхронизации за период для отправки обратно на PSNM.
        /// </summary>
        /// <param name="message">GetSyncRecordServerRemoteMessage</param>
        public void ProcessMessage(MessageBase message)
        {
            // With sync disabled the message goes back unfilled, and the requesting server
            // receives whatever SyncRecordList it already held.
            if (!ServerNodeParameters.Instance.IsEnableSync)
            {
                return;
            }

            var sendMessage = (GetSyncRecordServerRemoteMessage)message;
            IAutoSyncManager autoSyncManager = IoCServiceServer.Instance.Get<IAutoSyncManager>();
            // LastCreateDate comes from the requesting server, so only records created after its
            // newest known record are returned.
            sendMessage.SyncRecordList = autoSyncManager.GetSyncObjectsSendToServer(sendMessage.LastCreateDate);
        }
        #endregion

        #region IMessageHandler
        /// <summary>
        /// GetNewInstance
        /// </summary>
        /// <returns>GetSyncRecordServerRemoteMessag</returns>
        public MessageBase GetNewInstance()
        {
            return new GetSyncRecordServerRemoteMessage();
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
