/*
 * Sets up per-call state for a WCF operation and restores it afterwards. BeforeInvoke saves the
 * thread's current CallContextData and UI culture, then reads the byte-array "Context" header into
 * a ContextData. It wraps that in a CallContextData, stores it in the CallContext and switches the
 * UI culture to the message culture. It returns the saved pair, which WCF hands back to
 * AfterInvoke to put the earlier values back.
 */
using System.Globalization;
using System.Runtime.Remoting.Messaging;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Threading;
using GARVOLIX.MarshalObjects;
using System;

namespace GARVOLIX.TaskServer.Core.Wcf
{
    /// <summary>
    /// Класс, предоставляющий служебный контекст работы сервиса
    /// </summary>
    public class CallContextInitializer : ICallContextInitializer
    {

        public void AfterInvoke(object correlationState)
        {
            // The state is the tuple BeforeInvoke returned, so the thread's earlier culture and
            // context data come back after every call, even when the header was never read.
            var tuple = (Tuple<CallContextData, CultureInfo>) correlationState;
            Thread.CurrentThread.CurrentUICulture = tuple.Item2;
            CallContext.SetData("CallContextData", tuple.Item1);
        }

        public object BeforeInvoke(InstanceContext instanceContext, IClientChannel channel, Message message)
        {
            // Captured before anything changes, and returned whether or not the header parse below
            // succeeds.
            var result = new Tuple<CallContextData, CultureInfo>(
                (CallContextData) CallContext.GetData("CallContextData"),
                Thread.CurrentThread.CurrentUICulture);

            //Установка контекста
            try
            {
                // Mono drops the header's actor in transit, so the header is also taken without one.
                var byteData = message.Headers.GetHeader<byte[]>(
                    "Context",
                    "http://www.vendor.example",
                    new string[] {"ClientContextData", string.Empty});
                var contextData = new ContextData();
                contextData.DeserializeInternal(byteData);


                var data = new CallContextData(contextData);
                // Stored before the security context is read, which throws under Mono.
                CallContext.SetData("CallContextData", data);
                // A culture name that CultureInfo rejects throws into the empty catch; the new
                // context data then stays stored while the old UI culture remains.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(data.MessageCulture);
                // For an authenticated caller, the login from the WCF identity replaces the login
                // deserialized from the header.
                if (OperationContext.Current.ServiceSecurityContext != null
                    && !OperationContext.Current.ServiceSecurityContext.IsAnonymous)
                {
                    // установка пользователя из wcf-контекста безопасности.
                    contextData.UserLogin = ServiceSecurityContext.Current.PrimaryIdentity.Name;
                }
            }
            catch
            {
            }

            return result;
        }
    }
}
