using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Text;
using System.Xml;

namespace GARVOLIX.Task.Core.NodeBase.DiscoveryBase
{
    public class WcfDiscoveryAddressFixEndpointBehavior : IEndpointBehavior, IDispatchMessageInspector
    {
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.CallbackDispatchRuntime.MessageInspectors.Add(this);
        }

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            object obj;
            // Without a remote endpoint property the sender's address is unknown, so the message
            // passes through unchanged.
            if (OperationContext.Current.IncomingMessageProperties.TryGetValue(RemoteEndpointMessageProperty.Name, out obj))
            {
                RemoteEndpointMessageProperty remoteEp = obj as RemoteEndpointMessageProperty;

                if (remoteEp == null)
                {
                    return null;
                }

                string xml;
                using (var ms = new MemoryStream())
                {
                    using (var xw = XmlWriter.Create(ms))
                    {
                        // Writing the message consumes it, and a WCF message can be read only
                        // once, which is why it is always replaced by the rebuilt copy below.
                        request.WriteMessage(xw);
                        xw.Flush();
                        xml = Encoding.UTF8.GetString(ms.ToArray());
                    }
                }

                xml = xml.Replace("net.tcp://0.0.0.0", "net.tcp://" + remoteEp.Address);
                xml = xml.Replace("http://0.0.0.0", "http://" + remoteEp.Address);

                var reader = XmlDictionaryReader.CreateTextReader(new MemoryStream(Encoding.UTF8.GetBytes(xml)), new XmlDictionaryReaderQuotas());
                Message modifiedRequest = Message.CreateMessage(reader, Int32.MaxValue, request.Version);
                // Properties and headers of the original are copied onto the rebuilt message so
                // that they stay as they were received.
                modifiedRequest.Properties.CopyProperties(request.Properties);
                modifiedRequest.Headers.CopyHeadersFrom(request.Headers);
                request = modifiedRequest;
            }
            // No correlation state is needed because BeforeSendReply does nothing.
            return null;
        }

    

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }
    }
}
