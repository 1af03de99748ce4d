using System;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;

namespace GARVOLIX.MarshalObjects.Tasks.Export.Messages
{
    /// <summary>
    /// Сообщение, которое приходит после того, как задача экспорта записи на клиенте закончена.
    /// </summary>
    [Serializable]
    public class ClientExportStopMsg : BpMsg
    {
        /// <summary>
        /// Carries no data; its type alone is the signal.
        /// </summary>
        public ClientExportStopMsg()
            : base()
        {

        }
    }
}
