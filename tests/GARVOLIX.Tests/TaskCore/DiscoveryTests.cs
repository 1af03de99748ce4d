/*
 * Checks discovery in the shared task core. A NetworkContext must survive the round trip through
 * the XML metadata a server announces. UpdaterServerIp must move a stored server to the address
 * its id answers from. ServerDiscovery must complete even when nobody answers, and
 * ServerAvailabilityDispatcher must bring back a server it lost once it answers again. The fake
 * discovery raises one progress event per answer and then completion, all synchronously, so the
 * updater sees every answer before FindAndUpdateUrl returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase.EventArgs;
using GARVOLIX.Task.Core.Wcf.Holders;
using GARVOLIX.TaskClient.Core.DiscoveryServers;
using GARVOLIX.TaskServer.Core.DiscoveryServers;
using Xunit;

namespace GARVOLIX.Tests.TaskCore
{
    public class DiscoveryTests
    {
        /// <summary>Answers a search with the servers it was given, as the UDP discovery does.</summary>
        private class AnsweringDiscovery : IServerDiscoveryBase
        {
            private readonly List<DiscoveryServerFind> _answers;

            public AnsweringDiscovery(params DiscoveryServerFind[] answers)
            {
                _answers = new List<DiscoveryServerFind>(answers);
            }

            public event EventHandler<ServerFindProgressEventArgs> OnProgress;
            public event EventHandler<ServerFindCompleteEventArgs> OnComplete;

            public void Find(int duration = 10000)
            {
                FindAsync(duration);
            }

            public void FindAsync(int duration = 10000)
            {
                foreach (var answer in _answers)
                {
                    OnProgress?.Invoke(this, new ServerFindProgressEventArgs(answer));
                }
                OnComplete?.Invoke(this, new ServerFindCompleteEventArgs(_answers));
            }
        }

        /// <summary>
        /// Derives only to pass the fake discovery to UpdaterServerIp's constructor.
        /// </summary>
        private class Updater : UpdaterServerIp
        {
            public Updater(IServerDiscoveryBase discovery) : base(discovery)
            {
            }
        }

        /// <summary>
        /// An empty subclass, so the test can create the dispatcher with new.
        /// </summary>
        private class Dispatcher : GARVOLIX.Task.Core.NodeBase.DiscoveryBase.ServerAvailabilityDispatcher
        {
        }

        private static NetworkContext Context(string serverId, ushort port)
        {
            var configServer = new MarshalConfigServer
            {
                ConfigSystemGuid = Guid.NewGuid(),
                ServerId = serverId,
                Port = port,
                DisplayName = "Server " + serverId,
                Protocol = "net.tcp",
                Version = "2.4"
            };
            return new NetworkContext(configServer, new MarshalServerIp("127.0.0.1", "255.0.0.0"),
                new[] { new MarshalServerIp("127.0.0.1", "255.0.0.0"), new MarshalServerIp("127.0.0.2", "255.0.0.0") }, "System");
        }

        [Fact]
        public void AnnouncedContextReadsBackFromDiscoveryMetadata()
        {
            var context = Context("srv-1", 8000);

            // ToElement gives the XML element carried in discovery metadata. Parse reads every
            // field back, including the full address list in order, and returns null for an
            // element with another name.
            var parsed = NetworkContext.Parse(context.ToElement());

            Assert.Equal(context.SystemGuid, parsed.SystemGuid);
            Assert.Equal("srv-1", parsed.ServerId);
            Assert.Equal(8000u, parsed.Port);
            Assert.Equal("127.0.0.1", parsed.IpInDb.Ip);
            Assert.Equal(new[] { "127.0.0.1", "127.0.0.2" }, parsed.Ips.Select(ip => ip.Ip));
            Assert.Equal("Server srv-1", parsed.DisplayName);
            Assert.Equal("System", parsed.DisplayConfigSystemName);
            Assert.Equal("2.4", parsed.Version);
            Assert.Null(NetworkContext.Parse(new System.Xml.Linq.XElement("Other")));
        }

        [Fact]
        public void ServerFoundUnderItsIdGetsTheAnsweredAddress()
        {
            var sm = new ServerMetadata("net.tcp://127.0.0.1:8000", "srv-1");
            var found = Context("srv-1", 8002);
            // srv-other answers first, so taking the first answer would give the wrong server; the
            // updater has to match on ServerId.
            var discovery = new AnsweringDiscovery(
                new DiscoveryServerFind("net.tcp://127.0.0.3:8001/Udp", Context("srv-other", 8001)),
                new DiscoveryServerFind("net.tcp://127.0.0.2:8002/Udp", found));

            NetworkContext result;
            Assert.True(new Updater(discovery).FindAndUpdateUrl(sm, out result, 100));

            Assert.Same(found, result);
            Assert.Equal("127.0.0.2", sm.IP);
            Assert.Equal(8002, sm.Port);
        }

        [Fact]
        public void ServerNotAmongTheAnswersKeepsItsAddress()
        {
            var sm = new ServerMetadata("net.tcp://127.0.0.1:8000", "srv-1");
            var discovery = new AnsweringDiscovery(new DiscoveryServerFind("net.tcp://127.0.0.3:8001/Udp", Context("srv-other", 8001)));

            NetworkContext result;
            // With no answer under srv-1, the call returns false, result is null and the stored
            // address is left as it was.
            Assert.False(new Updater(discovery).FindAndUpdateUrl(sm, out result, 100));

            Assert.Null(result);
            Assert.Equal("127.0.0.1", sm.IP);
        }

        [Fact]
        public void FindThatNobodyAnswersCompletesAtOnceWithNoServers()
        {
            // Under Mono nobody answers a probe: the server's discovery completes at once, without its client.
            var discovery = new ServerDiscovery();
            var found = new List<List<DiscoveryServerFind>>();
            // Collects the servers of each completion, so the test can count completions and see
            // what each carried.
            discovery.OnComplete += (sender, e) => found.Add(e.Servers);

            discovery.FindAsync(10000);
            // FindAsync has already raised OnComplete, with an empty list, by the time it returns;
            // Find then raises a second completion, also empty.
            Assert.Empty(Assert.Single(found));
            discovery.Find(10000);
            Assert.Equal(2, found.Count);
            Assert.Empty(found[1]);
        }

        [Fact]
        public void ServerLostPastIntervalLostIsReachedAgainAtItsAddressOnceItAnswers()
        {
            // The operator's poll (ConfigurationServerListHelper), each second here a tenth; other tests' servers keep their state.
            var sm = new ServerMetadata("http://127.0.0.1:8100", "srv-lost");
            var answers = false;
            ServerHolder.Instance.RegisterOrUpdate(sm);
            try
            {
                // The ping reports the other servers' current IsActive unchanged. For srv-lost it
                // throws EndpointNotFoundException until answers is set, and then reports it
                // alive. The numeric timing arguments and the real ClientServerDiscovery are
                // passed as they stand.
                new Dispatcher().Start(s => s != sm ? s.IsActive : answers ? true : throw new EndpointNotFoundException(),
                    ServerHolder.Instance, new ClientUpdaterServerIp(new ClientServerDiscovery()), 100, 300, 3);
                // Going 1.5 s without an answer is meant to take the server past the lost
                // interval; after that it starts answering.
                Thread.Sleep(1500);
                answers = true;
                // Polls up to 50 times at 100 ms, about 5 s in all, for the dispatcher to mark it
                // active again, instead of sleeping for a fixed time.
                for (var i = 0; i < 50 && !sm.IsActive; i++)
                {
                    Thread.Sleep(100);
                }

                Assert.True(sm.IsActive);
                // No discovery answer moved it, so it is reached again at the address it had.
                Assert.Equal("127.0.0.1", sm.IP);
            }
            finally
            {
                // ServerHolder.Instance is shared with other tests, so the server is removed even
                // when an assert fails.
                ServerHolder.Instance.Delete("srv-lost");
            }
        }
    }
}
