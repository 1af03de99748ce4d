using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace GARVOLIX.Task.Core.Wcf
{
    /// <summary>
    /// Поведение клиентской точки, добавляющее к каждому исходящему запросу заголовок с контекстом вызова.
    /// The process sets one instance in CustomRequestInstance; NodeBaseMetadata adds it to every
    /// channel factory it makes. The header travels under hName/hNameSpace, which
    /// CallContextInitializer reads on the server side.
    /// </summary>
    public abstract class CustomRequestBase : IEndpointBehavior, IClientMessageInspector
    {
        /// <summary>
        /// Имя заголовка с контекстом вызова
        /// </summary>
        public const string hName = "Context";

        /// <summary>
        /// Пространство имен заголовка с контекстом вызова
        /// </summary>
        public const string hNameSpace = "http://www.vendor.example";

        /// <summary>
        /// Adds the context header to the request; the result is passed back as the correlation
        /// state of the reply.
        /// </summary>
        protected abstract object BeforeSendRequestInternal(ref Message request, IClientChannel channel);

        #region IClientMessageInspector

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            return BeforeSendRequestInternal(ref request, channel);
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            // the reply carries no context back to the client
        }

        #endregion

        #region IEndpointBehavior

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(this);
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
            // no binding parameters
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            // client side only
        }

        public void Validate(ServiceEndpoint endpoint)
        {
            // any endpoint can carry the header
        }

        #endregion
    }
}
