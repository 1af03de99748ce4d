/*
 * Context property that the attribute adds to each new context. It accepts every context, needs no
 * freeze step, and wraps each object's message sink chain in a MessageSink.
 */
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;

namespace GARVOLIX.TaskServer.Domains
{
    class CrossDomainContextProperty : IContextProperty, IContributeObjectSink
    {
        #region Implementation of IContextProperty
        public bool IsNewContextOK(Context newContext)
        {
            return true;
        }

        public void Freeze(Context newContext)
        {
        }

        public string Name
        {
            get { return "CrossDomain"; }
        }
        #endregion
        #region Implementation of IContributeObjectSink

        /// <summary>
        /// Called for each object in the context. The new sink receives nextSink, so the rest of
        /// the chain stays reachable.
        /// </summary>
        public IMessageSink GetObjectSink(System.MarshalByRefObject obj, IMessageSink nextSink)
        {
            return new MessageSink(nextSink);
        }
        #endregion
    }
}
