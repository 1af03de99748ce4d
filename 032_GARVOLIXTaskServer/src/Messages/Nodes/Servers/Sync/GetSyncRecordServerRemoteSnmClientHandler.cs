using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Sync;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Core.Tasks.Messages;
using GARVOLIX.TaskServer.Core.Tasks.Messages.Servers.Sync;
using Ninject;

namespace GARVOLIX.TaskServer.Messages.Nodes.Servers.Sync
{
    /// <summary>
    /// Обработчик сообщения GetSyncRecordServerRemoteMessage на PSNM.
    /// </summary>
    public class GetSyncRecordServerRemoteSnmClientHandler: IServerNodeMessageHandler
    {
        #region IServerNodeMessageHandler
        /// <summary>
        /// Заполнить пакет запроса синхронизация за период.
        /// </summary>
        /// <param name="message">GetSyncRecordServerRemoteMessage</param>
        public void SetParameters(MessageBase message)
        {
            // The request carries this server's newest record date, so the remote server only
            // sends what is missing here.
            var sendMessage = (GetSyncRecordServerRemoteMessage)message;
            IAutoSyncManager autoSyncManager = IoCServiceServer.Instance.Get<IAutoSyncManager>();
            sendMessage.LastCreateDate = autoSyncManager.GetLastCreateRecordDate();

            // ServerId tells the remote server which server is asking.
            sendMessage.ServerId = ServerNodeParameters.Instance.CurrentServer.ServerId;
        }

        /// <summary>
        /// Записать в БД пакет информации за период от remote server.
        /// </summary>
        /// <param name="message">GetSyncRecordServerRemoteMessage</param>
        public void ProcessMessage(MessageBase message)
        {
            var recMessage = (GetSyncRecordServerRemoteMessage)message;
            IAutoSyncManager autoSyncManager = IoCServiceServer.Instance.Get<IAutoSyncManager>();
            // Whatever the remote server returned is saved; if it had sync disabled, the list is
            // the one sent out unfilled.
            autoSyncManager.Save(recMessage.SyncRecordList);
        }

        #endregion

        #region IMessageHandler
        /// <summary>
        /// GetNewInstance
        /// </summary>
        /// <returns>GetSyncRecordServerRemoteMessage</returns>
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
