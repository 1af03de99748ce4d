using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.Task.Core.Wcf.Holders;

namespace GARVOLIX.Tests
{
    /// <summary>A server facade hosted on net.tcp at 127.0.0.1, as the server's WcfStarter opens it, for the client tests.</summary>
    internal static class TestWcfHost
    {
        private class Holder : NodeBaseHolder
        {
        }

        /// <summary>Sends a caller context header, as the operator client's CustomRequest does.</summary>
        private class ContextRequest : CustomRequestBase
        {
            protected override object BeforeSendRequestInternal(ref Message request, IClientChannel channel)
            {
                var header = new MessageHeader<byte[]> { Actor = "ClientContextData" };
                header.Content = new ContextData("test-machine", "Operator", "operator").SerializeInternal();
                request.Headers.Add(header.GetUntypedHeader(hName, hNameSpace));
                return null;
            }
        }

        public static ushort FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return (ushort)port;
        }

        /// <summary>
        /// Runs on a thread of its own: Mono's WCF client leaves a completed ambient transaction on the calling
        /// thread, which must not reach the test runner's thread. One connection per host: Mono's net.tcp listener
        /// can leave a later connection to the same listener accepted but never answered, and the client then
        /// waits for the preamble ack without a timeout (the run hung).
        /// </summary>
        public static void WithServer(Type service, Type contract, string name, Action<ushort> test, TransferMode transferMode = TransferMode.Buffered)
        {
            // As the operator client's starter does: every client call carries the caller's context.
            CustomRequestInstance.Instance = new ContextRequest();
            Exception failure = null;
            var thread = new Thread(() =>
            {
                var port = FreePort();
                var holder = new Holder();
                holder.Add(service, contract, name, transferMode);
                WcfStarter.StartHosts(holder, new ClientEndpointElement { Protocol = "net.tcp", Ip = "127.0.0.1", Port = port });
                try
                {
                    test(port);
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                finally
                {
                    WcfStarter.Close();
                }
            });
            thread.Start();
            thread.Join();
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }
    }
}
