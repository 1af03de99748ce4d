/*
 * Runs the client's config-server lookups against a WCF host that serves a facade with a fixed
 * self-description. This shows which fields the client takes from the server's answer and which
 * from the address it dialled. It also shows how the check decides that a server is active or
 * down, and that a facade request with no main server fails at once.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Threading;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Wcf;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.Task.Core.Wcf.Holders;
using System.ServiceModel;
using System.ServiceModel.Channels;
using GARVOLIX.MarshalObjects;
using GARVOLIX.TaskServer.Interface.Interfaces;
using Xunit;

namespace GARVOLIX.Tests.Client
{
    /// <summary>The server side of the check: a node that describes itself as "node-1", listening on 0.0.0.0.</summary>
    public class SelfDescribingConfigServerFacade : IConfigServerFacade
    {
        public static MarshalConfigServer Self()
        {
            return new MarshalConfigServer { Guid = new Guid("11111111-2222-3333-4444-555555555555"), ServerId = "node-1", DisplayName = "Node 1", Protocol = "net.tcp", IP = "0.0.0.0", Port = 1 };
        }

        public MarshalConfigServer Fill() { return Self(); }
        public List<MarshalConfigServer> GetAll() { return new List<MarshalConfigServer> { Self() }; }
        public MarshalConfigServer GetByGuid(Guid guid) { return Self(); }
        public Guid Save(MarshalConfigServer mConfigServer) { return mConfigServer.Guid; }
        public List<MarshalConfigServer> GetWithoutConfigSystem() { return new List<MarshalConfigServer>(); }
        public void Restart() { }
        public bool HasAnyChannels(MarshalConfigServer server, List<Guid> list) { return false; }
        public List<MarshalConfigServer> GetAllWithDevice() { return GetAll(); }
        public MarshalConfigServer GetByServerId(string serverId) { return Self(); }
    }

    public class ConfigServerTests
    {
        private static void WithServer(Action<ushort> test)
        {
            // Each call hosts this facade under the name ConfigServerFacade and hands the test the
            // port it is listening on.
            TestWcfHost.WithServer(typeof(SelfDescribingConfigServerFacade), typeof(IConfigServerFacade), "ConfigServerFacade", test);
        }

        [Fact]
        public void GetByUrlTakesTheServerAsItDescribesItselfReachedAtTheUrlHost()
        {
            WithServer(port =>
            {
                var server = clConfigServer.GetByUrl("net.tcp://127.0.0.1:" + port);

                Assert.Equal("node-1", server.ServerId);
                // IP stays as the server described itself, while IPRemote comes from the URL host.
                Assert.Equal("0.0.0.0", server.IP);
                Assert.Equal("127.0.0.1", server.IPRemote);
                Assert.True(server.IsActive);
                // Url is built from IPRemote and the described port 1, not from the port that was
                // dialled.
                Assert.Equal("net.tcp://127.0.0.1:1", server.Url);
            });
        }

        [Fact]
        public void ServerCheckAcceptsOnlyTheAnsweringServerWithTheExpectedId()
        {
            // A null expected id accepts whichever server answers. "node-1" matches its
            // self-description, and "node-2" does not.
            WithServer(port => Assert.True(clConfigServer.IsCheckEnabled("net.tcp", "127.0.0.1", port, null)));
            WithServer(port => Assert.True(clConfigServer.IsCheckEnabled("net.tcp", "127.0.0.1", port, "node-1")));
            WithServer(port => Assert.False(clConfigServer.IsCheckEnabled("net.tcp", "127.0.0.1", port, "node-2")));
            WithServer(port =>
            {
                var configured = new clConfigServer(SelfDescribingConfigServerFacade.Self()) { IPRemote = "127.0.0.1", Port = port };
                // A passing check also marks the configured server active.
                Assert.True(configured.IsCheckEnabled());
                Assert.True(configured.IsActive);
            });
            // FreePort gives a port with nothing listening, so the check cannot reach a server.
            var down = new clConfigServer(SelfDescribingConfigServerFacade.Self()) { IPRemote = "127.0.0.1", Port = TestWcfHost.FreePort() };
            var downAnswered = true;
            var thread = new Thread(() => downAnswered = down.IsCheckEnabled());
            thread.Start();
            thread.Join();
            Assert.False(downAnswered);
            // A failed check leaves the server inactive and returns false rather than throwing.
            Assert.False(down.IsActive);
        }

        [Fact]
        public void FacadesWithoutServerOrMainServerFailBeforeConnecting()
        {
            // Clears the main server, so the facade request below has no server to use.
            ProcessManager.ResetMainServer();

            var error = Assert.Throws<BusinessLogicException>(() => ProcessManager.GetConfigServerFacade());

            Assert.Equal("Process Manager: server not exist", error.Message);
        }
    }
}
