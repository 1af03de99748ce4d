/*
 * Before passing each call on down the remoting sink chain, this sink stores the result of
 * ContextDataHelper.GetCallContextData() in the CallContext under the key "CallContextData". The
 * synchronous and asynchronous paths do the same and return whatever the next sink returns.
 */
using System.Runtime.Remoting.Messaging;
using GARVOLIX.MarshalObjects.Utils;

namespace GARVOLIX.TaskServer.Domains
{
    /// <summary>
    /// Синк сообщений, передающий данные контекста вызова
    /// </summary>
    internal class MessageSink: IMessageSink
    {
        private readonly IMessageSink _nextSink;

        public MessageSink(IMessageSink nextSink)
        {
            _nextSink = nextSink;
        }

        #region IMessageSink Members

        /// <summary>
        /// Обработка запроса
        /// </summary>
        public IMessage SyncProcessMessage(IMessage msg)
        {
            // The data is set again on every call, replacing any earlier value, and before the
            // next sink runs, so it is in place while the message is forwarded.
            CallContext.SetData("CallContextData", ContextDataHelper.GetCallContextData());
            return _nextSink.SyncProcessMessage(msg);
        }
        
        /// <summary>
        /// Асинхронная обработка запроса
        /// </summary>
        public IMessageCtrl AsyncProcessMessage(IMessage msg, IMessageSink replySink)
        {
            CallContext.SetData("CallContextData", ContextDataHelper.GetCallContextData());
            return _nextSink.AsyncProcessMessage(msg, replySink);
        }

        #endregion

        #region External properties

        /// <summary>
        /// Следующий синк в цепочке
        /// </summary>
        public IMessageSink NextSink
        {
            get { return _nextSink; }
        }

        #endregion
    }
}
