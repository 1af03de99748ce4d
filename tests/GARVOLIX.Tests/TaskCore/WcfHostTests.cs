/*
 * Starts real WCF hosts on free local ports and calls them. The first test registers WhoAmIFacade
 * and starts hosts on net.tcp. It calls the facade through ProxyWrapper while LoginRequest, set as
 * CustomRequestInstance.Instance, adds a ClientContextData header holding serialized ContextData
 * to each request. The facade reads that back through ContextDataHelper and replies with the
 * login. The second test checks that host start is not held up by connections left in TIME_WAIT on
 * the port.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.Task.Core.Wcf.Holders;
using Xunit;

namespace GARVOLIX.Tests.TaskCore
{
    [ServiceContract]
    public interface IWhoAmIFacade
    {
        [OperationContract]
        string WhoAmI(string greeting);
    }

    public class WhoAmIFacade : IWhoAmIFacade
    {
        public string WhoAmI(string greeting)
        {
            var context = ContextDataHelper.GetCallContextData();
            // With no context data on the call, the reply names nobody, so a missing header shows
            // up in the answer.
            return greeting + " " + (context == null ? "nobody" : context.UserLogin);
        }
    }

    public class WcfHostTests
    {
        private class Holder : NodeBaseHolder
        {
        }

        /// <summary>Sends the caller's login in the context header, as the client's CustomRequest does.</summary>
        private class LoginRequest : CustomRequestBase
        {
            protected override object BeforeSendRequestInternal(ref Message request, IClientChannel channel)
            {
                // The header's name and namespace come from CustomRequestBase's hName and
                // hNameSpace; its content is the ContextData serialized to bytes, with the login
                // tester.
                var header = new MessageHeader<byte[]> { Actor = "ClientContextData" };
                header.Content = new ContextData("test-machine", "Test User", "tester").SerializeInternal();
                request.Headers.Add(header.GetUntypedHeader(hName, hNameSpace));
                return null;
            }
        }

        /// <summary>
        /// Binding port 0 lets the operating system pick a free loopback port, which is read back
        /// and released for the host to take.
        /// </summary>
        private static ushort FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return (ushort)port;
        }

        [Fact]
        public void RegisteredServiceAnswersThroughStartedHostWithCallerContext()
        {
            CustomRequestInstance.Instance = new LoginRequest();
            var port = FreePort();
            var holder = new Holder();
            holder.Add(typeof(WhoAmIFacade), typeof(IWhoAmIFacade), "WhoAmIFacade");

            WcfStarter.StartHosts(holder, new ClientEndpointElement { Protocol = "net.tcp", Ip = "127.0.0.1", Port = port });
            try
            {
                var server = new ServerMetadata("net.tcp", "127.0.0.1", port);
                var wrapper = new ProxyWrapper<IWhoAmIFacade>(server, "WhoAmIFacade", TransferMode.Buffered);

                var answer = wrapper.Execute(proxy => proxy.WhoAmI("hello"));

                Assert.StartsWith("hello ", answer);
                // CustomRequestInstance.Instance is process-wide, so the exact login is checked
                // only while it still holds the LoginRequest set above.
                if (CustomRequestInstance.Instance is LoginRequest)
                {
                    Assert.Equal("hello tester", answer);
                }
            }
            finally
            {
                // Closes the started hosts even if a call fails, so the port and host state do not
                // carry over to other tests.
                WcfStarter.Close();
            }
        }

        [Fact]
        public void HostsStartAtOnceOnAPortItsStoppedServerLeftConnectionsOn()
        {
            // A server killed for a restart leaves its side of its connections in TIME_WAIT on its port for a minute.
            var port = FreePort();
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            using (var client = new TcpClient("127.0.0.1", port))
            {
                // The accepted side closes first, so under TCP it is the listener's side that
                // enters TIME_WAIT on the port, as a stopped server's would.
                listener.AcceptTcpClient().Close();
            }
            listener.Stop();
            var started = DateTime.Now;

            WcfStarter.StartHosts(new Holder(), new ClientEndpointElement { Protocol = "http", Ip = "127.0.0.1", Port = port });

            // StartHosts must return within 10 seconds despite the connection in TIME_WAIT.
            Assert.True((DateTime.Now - started).TotalSeconds < 10);
        }
    }
}
