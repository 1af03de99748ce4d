/*
 * Wires exception marshalling into WCF. One behavior class can be applied as a service, endpoint
 * or contract behavior, or through the configuration element, and every route ends in the same two
 * helpers. On the service side it adds an error handler that writes non-fault exceptions into the
 * fault detail with NetDataContractSerializer. On the client side it adds the message inspector
 * that reads that detail back and rethrows the exception.
 */
using System;
using System.Collections.ObjectModel;
using System.Resources;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace GARVOLIX.MarshalObjects.WCF
{
    public class ExceptionMarshallingBehavior : Attribute, IServiceBehavior, IEndpointBehavior, IContractBehavior
    {
        void IContractBehavior.AddBindingParameters(ContractDescription contract, ServiceEndpoint endpoint,
            BindingParameterCollection parameters)
        {
        }

        void IContractBehavior.ApplyClientBehavior(ContractDescription contract, ServiceEndpoint endpoint,
            ClientRuntime runtime)
        {
            ApplyClientBehavior(runtime);
        }

        void IContractBehavior.ApplyDispatchBehavior(ContractDescription contract, ServiceEndpoint endpoint,
            DispatchRuntime runtime)
        {
            ApplyDispatchBehavior(runtime.ChannelDispatcher);
        }

        void IContractBehavior.Validate(ContractDescription contract, ServiceEndpoint endpoint)
        {
        }

        void IEndpointBehavior.AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection parameters)
        {
        }

        void IEndpointBehavior.ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            ApplyClientBehavior(clientRuntime);
        }

        void IEndpointBehavior.ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher dispatcher)
        {
            ApplyDispatchBehavior(dispatcher.ChannelDispatcher);
        }

        void IEndpointBehavior.Validate(ServiceEndpoint endpoint)
        {
        }

        void IServiceBehavior.AddBindingParameters(ServiceDescription service, ServiceHostBase host,
            Collection<ServiceEndpoint> endpoints, BindingParameterCollection parameters)
        {
        }

        void IServiceBehavior.ApplyDispatchBehavior(ServiceDescription service, ServiceHostBase host)
        {
            // A service-level behavior covers every channel dispatcher of the host, so every
            // endpoint gets the error handler.
            foreach (ChannelDispatcher dispatcher in host.ChannelDispatchers)
            {
                ApplyDispatchBehavior(dispatcher);
            }
        }

        void IServiceBehavior.Validate(ServiceDescription service, ServiceHostBase host)
        {
        }

        private void ApplyClientBehavior(ClientRuntime runtime)
        {

            // Returns early when an inspector of this type is already present. Applying the
            // behavior through several routes, for example as both a contract and an endpoint
            // behavior, therefore registers it only once.
            foreach (IClientMessageInspector inspector in runtime.MessageInspectors)
            {
                if (inspector is ExceptionMarshallingMessageInspector)
                    return;
            }

            runtime.MessageInspectors.Add(new ExceptionMarshallingMessageInspector());
        }

        private void ApplyDispatchBehavior(ChannelDispatcher dispatcher)
        {
            // The same duplicate guard applies to the dispatcher's error handlers.
            foreach (IErrorHandler handler in dispatcher.ErrorHandlers)
            {
                if (handler is ExceptionMarshallingErrorHandler)
                    return;
            }

            dispatcher.ErrorHandlers.Add(new ExceptionMarshallingErrorHandler());
        }
    }
    public class ExceptionMarshallingElement : BehaviorExtensionElement
    {
        /// <summary>
        /// Lets the behavior be registered as a behavior extension in configuration, where WCF
        /// creates it through CreateBehavior.
        /// </summary>
        public override Type BehaviorType
        {
            get
            {
                return typeof(ExceptionMarshallingBehavior);
            }
        }

        protected override object CreateBehavior()
        {
            return new ExceptionMarshallingBehavior();
        }
    }

    public class ExceptionMarshallingErrorHandler : IErrorHandler
    {

        bool IErrorHandler.HandleError(Exception error)
        {
            // Returning false for FaultException keeps WCF's default handling. Returning true
            // tells WCF that the error was handled, so it need not abort the session or the
            // non-Single instance context.
            if (error is FaultException)
                return false;

            return true;
        }

        void IErrorHandler.ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            // FaultExceptions already define their own fault, and WCF sends them as it builds
            // them.
            if (error is FaultException)
                return;

            // The whole exception becomes the detail, with the fault code Sender and the exception
            // message as the reason. The client inspector finds it under the detail element and
            // deserializes it with the same serializer type.
            MessageFault messageFault = MessageFault.CreateFault(new FaultCode("Sender"), new FaultReason(error.Message), error, new NetDataContractSerializer());
            fault = Message.CreateMessage(version, messageFault, null);

        }

    }
}
