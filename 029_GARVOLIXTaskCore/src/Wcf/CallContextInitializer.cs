/*
 * Prepares each WCF operation call with the caller's context data and UI culture, read from a
 * message header, and puts the thread back as it was afterwards. BeforeInvoke saves the thread's
 * current call context data and UI culture, then installs the values from the header. It returns
 * the saved pair as correlation state, and AfterInvoke restores both values from that pair.
 */
using System;
using System.Globalization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Threading;
using GARVOLIX.MarshalObjects;
using GARVOLIX.Task.Core.Wcf.Holders;
using GARVOLIX.Task.Core.NodeBase.Base;
using System.Runtime.Remoting.Messaging;
using System.ServiceModel.Description;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.Task.Core.Wcf
{
    public class CallContextInitializer : ICallContextInitializer
    {
        // восстановление данных о контексте вызова на серверной стороне
        public void AfterInvoke(object correlationState)
        {
            // The correlation state is always the tuple returned by BeforeInvoke, and this cast
            // relies on that pairing.
            var state = (Tuple<CallContextData, CultureInfo>)correlationState;

            Thread.CurrentThread.CurrentUICulture = state.Item2;

            CallContext.SetData("CallContextData", state.Item1);
        }

        // передача данных о контексте вызова на серверную сторону
        public object BeforeInvoke(InstanceContext instanceContext, IClientChannel channel, Message message)
        {
            var returnValue = new Tuple<CallContextData, CultureInfo>(
                (CallContextData)CallContext.GetData("CallContextData"), Thread.CurrentThread.CurrentUICulture);
            // If the header is missing or cannot be deserialized, the exception is swallowed and
            // the thread keeps the context data and culture it already had.
            try
            {
                // Mono's System.ServiceModel drops the header actor in transit, so the header is also taken without one;
                // its OperationContext throws on ServiceSecurityContext, so the context is stored before that is read
                var contextData = message.Headers.GetHeader<byte[]>(CustomRequestBase.hName, CustomRequestBase.hNameSpace, "ClientContextData", string.Empty);
                var contextData2 = new ContextData();
                contextData2.DeserializeInternal(contextData);
                var ccd = new CallContextData(contextData2);
                CallContext.SetData("CallContextData", ccd);
                // An invalid culture name throws only after the context data has been set, so in
                // that case the new context is kept alongside the old culture.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(ccd.MessageCulture);
                // сохраняем мандатные данные для вызовов изнутри сервера
                if (OperationContext.Current.ServiceSecurityContext != null &&
                    !OperationContext.Current.ServiceSecurityContext.IsAnonymous)
                {
                    contextData2.UserLogin = ServiceSecurityContext.Current.PrimaryIdentity.Name;
                }
            }
            catch
            {
                // ignore all exceptions from unpacking data from Context
                // packed in zero-length message
            }
            // The saved pair is returned even when unpacking failed, so AfterInvoke can always
            // restore the thread.
            return returnValue;
        } 
    } 
}
