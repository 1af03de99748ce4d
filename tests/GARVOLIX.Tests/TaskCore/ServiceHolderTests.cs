/*
 * Checks how NodeBaseHolder registers services and how ServerHolder keeps its registry of
 * configured servers. Holder is an empty subclass, used only to create a NodeBaseHolder with new.
 * The holder enumerates its items, so registrations can be read back with Single and Empty.
 * EchoFacade and IEchoFacade are a minimal service class and its contract.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.Wcf.Holders;
using GARVOLIX.Task.Core.Wcf.Holders.Items;
using Xunit;

namespace GARVOLIX.Tests.TaskCore
{
    [ServiceContract]
    public interface IEchoFacade
    {
        [OperationContract]
        string Echo(string text);
    }

    public class EchoFacade : IEchoFacade
    {
        public string Echo(string text)
        {
            return "echo:" + text;
        }
    }

    public class ServiceHolderTests
    {
        private class Holder : NodeBaseHolder
        {
        }

        [Fact]
        public void RegistersServiceAsPerCallItemUnderItsName()
        {
            var holder = new Holder();
            holder.Add(typeof(EchoFacade), typeof(IEchoFacade), "EchoFacade", TransferMode.Streamed);

            // One Add gives one DefaultNodeItem carrying the name, contract and transfer mode
            // passed in, with PerCall instancing.
            var item = Assert.IsType<DefaultNodeItem>(Assert.Single(holder));
            Assert.Equal("EchoFacade", item.ServiceName);
            Assert.Equal(typeof(IEchoFacade), item.ContractType);
            Assert.Equal(TransferMode.Streamed, item.DataTransferMode);
            Assert.Equal(InstanceContextMode.PerCall, item.InstanceContextMode);
        }

        [Theory]
        [InlineData(null, typeof(IEchoFacade))]
        [InlineData(typeof(EchoFacade), null)]
        [InlineData(typeof(EchoFacade), typeof(EchoFacade))]
        public void RefusesServiceWithoutInterfaceContract(Type service, Type contract)
        {
            var holder = new Holder();

            // A null service, a null contract, or a contract that is a class rather than an
            // interface throws ArgumentException and leaves nothing registered; the transfer mode
            // is left to Add's default here.
            Assert.Throws<ArgumentException>(() => holder.Add(service, contract, "EchoFacade"));
            Assert.Empty(holder);
        }

        [Fact]
        public void ServerHolderRegistersConfiguredServersAndFindsThemByIdAndAddress()
        {
            var holder = ServerHolder.Instance;
            // Register skips entries marked IsDeleted, so gone is never found.
            holder.Register(new List<MarshalConfigServer>
            {
                new MarshalConfigServer { ServerId = "main", Protocol = "net.tcp", IP = "127.0.0.1", Port = 8000 },
                new MarshalConfigServer { ServerId = "gone", Protocol = "net.tcp", IP = "127.0.0.1", Port = 8001, IsDeleted = true }
            });

            var main = holder.Get("main");
            Assert.NotNull(main);
            Assert.Equal("127.0.0.1", main.IP);
            Assert.Equal(8000, main.Port);
            Assert.Null(holder.Get("gone"));
            // Lookup by id and lookup by the built address return the same instance.
            Assert.Same(main, holder.GetByAddress(main.Address));

            // a server id already known is not replaced
            Assert.False(holder.RegisterOrUpdate(new ServerMetadata("net.tcp://127.0.0.1:9000", "main")));

            holder.RemoveIfNotList(new List<string> { "127.0.0.2" });
            Assert.Null(holder.Get("main"));
        }
    }
}
