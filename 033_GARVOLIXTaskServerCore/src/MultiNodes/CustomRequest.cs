/*
 * Adds the current call context to each outgoing WCF request as a serialized message header, so
 * the receiving side gets the caller's context data.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Utils;

namespace GARVOLIX.TaskServer.Core.MultiNodes
{
    public class CustomRequest : CustomRequestBase
    {
        protected override object BeforeSendRequestInternal(ref Message request, IClientChannel channel)
        {
            var headerData = new MessageHeader<byte[]>{Actor = "ClientContextData"};
            // When the current call carries no context, a context naming this machine with a fixed
            // system-call description is sent instead.
            var contextData = ContextDataHelper.GetCallContextData()
                              ?? new CallContextData(
                                     System.Environment.MachineName,
                                     "Main server system call",
                                     "Main server system call");

            headerData.Content = ((ContextData) contextData).SerializeInternal();
            MessageHeader untypedHeader = headerData.GetUntypedHeader(hName, hNameSpace);
            request.Headers.Add(untypedHeader);
            return null;
        }
    }
}
