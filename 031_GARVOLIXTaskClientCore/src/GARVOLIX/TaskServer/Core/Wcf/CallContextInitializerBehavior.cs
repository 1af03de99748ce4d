/*
 * An operation behavior that attaches a CallContextInitializer to each dispatched operation it
 * decorates, so context and culture are set up around every service call. The client, binding and
 * validation hooks do nothing.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;


namespace GARVOLIX.TaskServer.Core.Wcf
{
	public class CallContextInitializerBehavior : IOperationBehavior
	{
		public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters)
		{
			//empty
		}

		public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
		{
			//empty
		}

		public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
		{
			dispatchOperation.CallContextInitializers.Add(new CallContextInitializer());
		}

		public void Validate(OperationDescription operationDescription)
		{
			//empty
		}
	}
}
