using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace GARVOLIX.TaskServer.Core.NodePerimeter
{
    /// <summary>
    /// Messages of the service's endpoints are compressed with GZip: each endpoint's message encoder
    /// is wrapped in a GZipMessageEncodingBindingElement. The metadata endpoint is left as it is, so
    /// that its metadata stays readable by any client.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class GZipMessageEncoderBehaviorAttribute : Attribute, IServiceBehavior
    {
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ServiceEndpoint endpoint in serviceDescription.Endpoints)
            {
                if (endpoint.Contract.ContractType == typeof(IMetadataExchange))
                    continue;

                var binding = new CustomBinding(endpoint.Binding);
                var encoding = binding.Elements.Find<MessageEncodingBindingElement>();
                if (encoding == null || encoding is GZipMessageEncodingBindingElement)
                    continue;

                binding.Elements[binding.Elements.IndexOf(encoding)] = new GZipMessageEncodingBindingElement(encoding);
                endpoint.Binding = binding;
            }
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
            Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
    }
}
