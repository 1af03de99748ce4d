/*
 * Checks that when discovery finds a known server at a new address, ClientUpdaterServerIp rewrites
 * that server's entry in the stored server list and leaves the other entries alone. A fake
 * discovery answers every search with one server at once, so FindAndUpdateUrl needs no network.
 * The list is set through TestConfigFile.Get(). The player and web-settings files at their default
 * paths are expected to receive the same list, so both are deleted afterwards to keep later runs
 * from reading them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase.EventArgs;
using GARVOLIX.Task.Core.Wcf.Holders;
using GARVOLIX.TaskClient.Core.CustomConfigFile;
using GARVOLIX.TaskClient.Core.CustomConfigFile.Constants;
using GARVOLIX.TaskClient.Core.DiscoveryServers;
using Xunit;

namespace GARVOLIX.Tests.TaskClient
{
    public class DiscoveryAnswerTests
    {
        /// <summary>Answers every search with one server, as the UDP discovery does.</summary>
        private class AnsweringDiscovery : IServerDiscoveryBase
        {
            private readonly DiscoveryServerFind _answer;

            public AnsweringDiscovery(DiscoveryServerFind answer)
            {
                _answer = answer;
            }

            public event EventHandler<ServerFindProgressEventArgs> OnProgress;
            public event EventHandler<ServerFindCompleteEventArgs> OnComplete;

            public void Find(int duration = 10000)
            {
                FindAsync(duration);
            }

            /// <summary>
            /// Raises progress for its one answer and then completion with it, both on the caller's
            /// thread before returning; the duration is ignored, so Find is synchronous too.
            /// </summary>
            public void FindAsync(int duration = 10000)
            {
                OnProgress?.Invoke(this, new ServerFindProgressEventArgs(_answer));
                OnComplete?.Invoke(this, new ServerFindCompleteEventArgs(new List<DiscoveryServerFind> { _answer }));
            }
        }

        [Fact]
        public void ServerAnsweringAtANewAddressIsRewrittenInTheStoredServerLists()
        {
            var configFile = TestConfigFile.Get();
            configFile.SetAppSetting(AppSettingConstants.SystemConfigServerList, "net.tcp://127.0.0.1:8000;net.tcp://127.0.0.9:8000");
            // The found server's own context: the same ServerId as the stored metadata, port 8002,
            // answered from 127.0.0.2.
            var context = new NetworkContext(
                new MarshalConfigServer { ConfigSystemGuid = Guid.NewGuid(), ServerId = "srv-1", Port = 8002, Protocol = "net.tcp" },
                new MarshalServerIp("127.0.0.2", "255.0.0.0"), new[] { new MarshalServerIp("127.0.0.2", "255.0.0.0") }, "System");
            // The server as stored, still at its old address; the answer is matched to it by the
            // id srv-1.
            var sm = new ServerMetadata("net.tcp://127.0.0.1:8000", "srv-1");

            NetworkContext result;
            var updater = new ClientUpdaterServerIp(new AnsweringDiscovery(new DiscoveryServerFind("net.tcp://127.0.0.2:8002/Udp", context)));
            // With the fake, the answer has arrived before FindAsync returns, so the short
            // duration passed here does not limit the search.
            Assert.True(updater.FindAndUpdateUrl(sm, out result, 100));

            var expected = "net.tcp://127.0.0.2:8002;net.tcp://127.0.0.9:8000";
            Assert.Equal(expected, configFile.GetAppSetting(AppSettingConstants.SystemConfigServerList));
            Assert.Equal(expected, new PlayerConfigFile().GetAppSetting(AppSettingConstants.SystemConfigServerList));
            Assert.Equal(expected, new WebSettingsConfigFile().GetAppSetting(AppSettingConstants.SystemConfigServerList));
            File.Delete(new PlayerConfigFile().FilePath);
            File.Delete(new WebSettingsConfigFile().FilePath);
        }

        [Fact]
        public void AnotherStoredServerWhoseAddressBeginsWithTheOldOneIsLeftAsItIs()
        {
            var configFile = TestConfigFile.Get();
            configFile.SetAppSetting(AppSettingConstants.SystemConfigServerList, "net.tcp://127.0.0.1:800;net.tcp://127.0.0.1:8000");
            var context = new NetworkContext(
                new MarshalConfigServer { ConfigSystemGuid = Guid.NewGuid(), ServerId = "srv-1", Port = 8002, Protocol = "net.tcp" },
                new MarshalServerIp("127.0.0.2", "255.0.0.0"), new[] { new MarshalServerIp("127.0.0.2", "255.0.0.0") }, "System");
            var sm = new ServerMetadata("net.tcp://127.0.0.1:800", "srv-1");

            NetworkContext result;
            var updater = new ClientUpdaterServerIp(new AnsweringDiscovery(new DiscoveryServerFind("net.tcp://127.0.0.2:8002/Udp", context)));
            Assert.True(updater.FindAndUpdateUrl(sm, out result, 100));

            Assert.Equal("net.tcp://127.0.0.2:8002;net.tcp://127.0.0.1:8000", configFile.GetAppSetting(AppSettingConstants.SystemConfigServerList));
            File.Delete(new PlayerConfigFile().FilePath);
            File.Delete(new WebSettingsConfigFile().FilePath);
        }
    }
}
