/*
 * Checks the system log search against a real WCF endpoint. The host builds
 * RecordingSystemLogFacade from its type, and its GetAll copies each request into static fields
 * that the test then reads. The test picks the server, which fills the filter tree. It runs one
 * search with the filters off and one with a checked type and dates, comparing what the facade
 * received each time.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Configuration;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.Task.Core.Wcf.Holders;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.ViewModels.ListServers;
using GARVOLIX.ViewModels.SystemLog;
using Xunit;

namespace GARVOLIX.Tests.ViewModelsRest
{
    /// <summary>The server's system log: one general type, one subtype, two concrete types; it records what a search asks for.</summary>
    public class RecordingSystemLogFacade : ISystemLogFacade
    {
        /// <summary>
        /// Fixed ids for the two concrete types, so the test can name the Logout entry it expects
        /// in the request; the general type and subtype get fresh ids on every call.
        /// </summary>
        public static readonly Guid Login = new Guid("10000000-0000-0000-0000-000000000001");
        public static readonly Guid Logout = new Guid("10000000-0000-0000-0000-000000000002");

        /// <summary>
        /// Static because the host creates the facade instances and the test holds no reference to
        /// them. Each GetAll call overwrites all four fields.
        /// </summary>
        public static DateTime Start;
        public static DateTime End;
        public static List<Guid> Types;
        public static int Count;

        /// <summary>
        /// Same id, protocol and address as the server the test selects; a new object on every
        /// call.
        /// </summary>
        private static MarshalConfigServer Server()
        {
            return new MarshalConfigServer { ServerId = "node-1", Protocol = "net.tcp", IP = "127.0.0.1" };
        }

        public List<MarshalEventGeneralType> GetFilter()
        {
            var server = Server();
            return new List<MarshalEventGeneralType>
            {
                new MarshalEventGeneralType(server) { Guid = Guid.NewGuid(), Name = "System", SubTypes = new List<MarshalEventSubtype>
                {
                    new MarshalEventSubtype(server) { Guid = Guid.NewGuid(), Name = "User", ConcreteTypes = new List<MarshalEventConcreteType>
                    {
                        new MarshalEventConcreteType(server) { Guid = Login, Name = "Login" },
                        new MarshalEventConcreteType(server) { Guid = Logout, Name = "Logout" }
                    } }
                } }
            };
        }

        /// <summary>
        /// Records the arguments and always returns exactly one row, so both searches in the test
        /// see a single result.
        /// </summary>
        public List<MarshalSystemLogView> GetAll(DateTime start, DateTime end, List<Guid> types, int count)
        {
            Start = start;
            End = end;
            Types = types;
            Count = count;
            return new List<MarshalSystemLogView> { new MarshalSystemLogView(Server()) { Guid = Guid.NewGuid(), Date = start, EventConcreteTypeGuid = Login, Username = "operator" } };
        }

        /// <summary>
        /// The remaining members do nothing and return false, null or an empty Guid, since the test
        /// never calls them.
        /// </summary>
        public bool Clear(int day) { return false; }
        public void AddLogRecord(DateTime dateTime, SystemLogEventTypes eventType, string userName, string[] messageParameters = null, MarshalDevice device = null, MarshalChannel channel = null) { }
        public MarshalSystemLogSettings LoadSettings() { return null; }
        public Guid SaveSettings(MarshalSystemLogSettings settings) { return Guid.Empty; }
    }

    /// <summary>
    /// The system log screen's search: the server chosen in the list, the date filter and the event
    /// types checked in the filter tree decide what is asked of that server's log.
    /// </summary>
    public class SystemLogSearchTests
    {
        /// <summary>
        /// The endpoint is served as SystemLogsFacade on a port passed to the test body, which
        /// points the selected server at it.
        /// </summary>
        private static void WithServer(Action<ushort> test)
        {
            TestWcfHost.WithServer(typeof(RecordingSystemLogFacade), typeof(ISystemLogFacade), "SystemLogsFacade", test);
        }

        [Fact]
        public void SearchAsksTheChosenServerForTheCheckedTypesWithinTheDatesOnlyWhileTheFiltersAreOn()
        {
            WithServer(port =>
            {
                using (var servers = new ListServersControlVm())
                {
                var vm = new SystemLogVm(new SystemLogSettingVm(), servers);
                // The port is set on both the marshalled config and the client config, so either
                // can be used to reach the test host.
                servers.SelectedServer = new clConfigServer(new MarshalConfigServer { ServerId = "node-1", Protocol = "net.tcp", IP = "127.0.0.1", Port = port }) { IPRemote = "127.0.0.1", Port = port };

                // Choosing the server loads its event types into the filter tree.
                Assert.Equal("Login", vm.FilterTree[0].Children[0].Children[0].Name);

                // Both filters are still off, so the request is expected to carry no types and the
                // widest possible date range.
                vm.StartSearchCommand.Execute(null);
                Assert.Empty(RecordingSystemLogFacade.Types);
                Assert.Equal(DateTime.MinValue, RecordingSystemLogFacade.Start);
                Assert.Equal(DateTime.MaxValue, RecordingSystemLogFacade.End);
                Assert.Single(vm.SearchResults);

                // Only Logout, the second concrete type, is checked; Login stays unchecked.
                vm.FilterTree[0].Children[0].Children[1].IsChecked = true;
                vm.IsFilterTreeEnabled = true;
                vm.IsDateTimeFilterEnabled = true;
                vm.StartDateTime = new DateTime(2026, 1, 1);
                vm.EndDateTime = new DateTime(2026, 1, 2);
                vm.StartSearchCommand.Execute(null);

                // Only the checked type goes out, and the dates pass through unchanged.
                Assert.Equal(new[] { RecordingSystemLogFacade.Logout }, RecordingSystemLogFacade.Types);
                Assert.Equal(new DateTime(2026, 1, 1), RecordingSystemLogFacade.Start);
                Assert.Equal(new DateTime(2026, 1, 2), RecordingSystemLogFacade.End);
                // The view model asks for up to 1000 rows; nothing in the test sets that number.
                Assert.Equal(1000, RecordingSystemLogFacade.Count);
                Assert.Single(vm.SearchResults);
                }
            });
        }
    }
}
