/*
 * Sets up per-call context on the dispatcher side. Before an operation runs, it reads the caller's
 * context bytes from the Context message header, turns them into CallContextData and stores that
 * in the logical CallContext, then switches the UI culture to the message's culture. The values
 * that were in place beforehand are returned as correlation state, which WCF hands back to
 * AfterInvoke after the operation.
 */
using System;
using System.Globalization;
using System.Runtime.Remoting.Messaging;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using GARVOLIX.MarshalObjects;


namespace GARVOLIX.TaskServer.Core.Wcf
{
	public class CallContextInitializer : ICallContextInitializer
	{
		public void AfterInvoke(object correlationState)
		{
			// Puts back exactly what BeforeInvoke found, so the thread leaves the call with its
			// earlier culture and context data.
			var state = (Tuple<CallContextData, CultureInfo>) correlationState;
			System.Threading.Thread.CurrentThread.CurrentUICulture = state.Item2;
			CallContext.SetData("CallContextData", state.Item1);
		}


		public object BeforeInvoke(InstanceContext instanceContext, IClientChannel channel, Message message)
		{
			// Captured before the try, so these values are returned even when reading the header
			// fails.
			var correlationState = new Tuple<CallContextData, CultureInfo>((CallContextData) CallContext.GetData("CallContextData"), System.Threading.Thread.CurrentThread.CurrentUICulture);
			// Any failure, such as a missing header, unreadable bytes or an unknown culture name,
			// is swallowed, so the operation still runs with whatever context and culture the
			// thread already had.
			try
			{
				var contextBytes = message.Headers.GetHeader<byte[]>("Context", "http://www.vendor.example", "ClientContextData");
				var context = new ContextData();
				context.DeserializeInternal(contextBytes);
				var data = new CallContextData(context);

				// For an authenticated, non-anonymous caller, the identity name replaces the login
				// carried in the deserialized context.
				if(OperationContext.Current.ServiceSecurityContext != null && !OperationContext.Current.ServiceSecurityContext.IsAnonymous)
				{
					context.UserLogin = ServiceSecurityContext.Current.PrimaryIdentity.Name;
				}


				CallContext.SetData("CallContextData", data);
				System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(data.MessageCulture);
			}
			catch
			{
				// ignored
			}


			return correlationState;
		}
	}
}
