/*
 * Checks that searching for servers without a configuration keeps only the discovery answers under
 * the default configuration system read from the server parameters. Discovery is faked:
 * subscribing to OnComplete captures the handler, and Find raises it at once with two answers. One
 * answer is under the default system and one under a random Guid, so the handler gets both before
 * Execute returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Tasks.Configs;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase.EventArgs;
using GARVOLIX.Task.Core.Wcf.Holders;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Handlers.Config;
using Xunit;

namespace GARVOLIX.Tests.TaskServer
{
    public class FindServerWithoutConfigurationTests
    {
        /// <summary>
        /// A server outside any configuration answers discovery with the default configuration system
        /// (the one a server is registered under on its first start); servers of a configuration are
        /// left out.
        /// </summary>
        [Fact]
        public void ServersOfTheDefaultConfigSystemAreTheOnesWithoutConfiguration()
        {
            // The configuration is read first, so the default system set as the expected answer's
            // system is the one the handler compares against.
            ServerNodeParameters.Instance.ServerParameters.ReadConfiguration();
            var defaultSystem = ServerNodeParameters.Instance.CommonParameters.DefaultConfigSystem;
            // Builds a discovery reply for a server id and configuration system on port 8000; the
            // addresses and the other fields are fixed.
            Func<string, Guid, DiscoveryServerFind> answer = (serverId, system) => new DiscoveryServerFind("127.0.0.1",
                new NetworkContext(new MarshalConfigServer { ServerId = serverId, ConfigSystemGuid = system, Port = 8000 },
                    new MarshalServerIp("127.0.0.1", "255.0.0.0"), new List<MarshalServerIp>(), string.Empty));
            EventHandler<ServerFindCompleteEventArgs> onComplete = null;
            // add_OnComplete is the event's subscription accessor, so the fake keeps the handler
            // that FindServerWithoutConfigurationTaskServerHandler subscribes.
            TestServer.Instance.Fake<IServerDiscoveryBase>(
                TestServer.Call("add_OnComplete", args => onComplete = (EventHandler<ServerFindCompleteEventArgs>)args[0]),
                TestServer.Call("Find", args =>
                {
                    // Find raises completion before it returns, which works only because the
                    // handler subscribed before calling Find; otherwise onComplete would still be
                    // null here.
                    onComplete(null, new ServerFindCompleteEventArgs(new List<DiscoveryServerFind> { answer("free", defaultSystem), answer("taken", Guid.NewGuid()) }));
                    return null;
                }));
            var task = new FindServerWithoutConfigurationTask("main");

            new FindServerWithoutConfigurationTaskServerHandler().Execute(task);

            Assert.Equal(new[] { "free" }, task.ResultEx.ResultObject.Servers.Select(server => server.ServerId));
        }
    }
}
