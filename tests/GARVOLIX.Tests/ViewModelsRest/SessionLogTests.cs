using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.SystemLogs;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.ViewModels.SystemLog;
using GARVOLIX.ViewModels.SystemLog.Interfaces;
using Xunit;

namespace GARVOLIX.Tests.ViewModelsRest
{
    /// <summary>
    /// The main window's system log (the session log window): records the server pushes for the
    /// logged-in user come first, and the list keeps the number of records its settings allow.
    /// </summary>
    public class SessionLogTests
    {
        private static SessionLog Record(string login, string message, Guid type = default(Guid))
        {
            var server = new MarshalConfigServer { ServerId = "node-1", Protocol = "net.tcp", IP = "127.0.0.1" };
            return new SessionLog(server, login, new MarshalSystemLog(server) { Guid = Guid.NewGuid(), Date = DateTime.Now, Message = message, EventConcreteTypeGuid = type });
        }

        private static EventConcreteTypeVm ConcreteType(Guid type)
        {
            return new EventConcreteTypeVm(new clEventConcreteType(new MarshalEventConcreteType(new MarshalConfigServer()) { Guid = type }));
        }

        [Fact]
        public void PushedRecordsOfTheUserComeFirstUpToTheSettingsNumber()
        {
            var settings = new SessionLogSettingVm { NumberRecords = 2 };
            var vm = new SessionLogVm(settings);
            try
            {
                // Outside a server call the client's login is "admin".
                vm.ConsumeEvent(Record("admin", "first"));
                vm.ConsumeEvent(Record("someone else", "other"));
                vm.ConsumeEvent(Record("ADMIN", "second"));
                vm.ConsumeEvent(Record("admin", "third"));

                Assert.Equal(new[] { "third", "second" }, vm.Events.Select(e => e.Message));
            }
            finally
            {
                vm.Dispose();
            }
        }

        // A type unchecked in the filter (here Logout, with Login checked) is left out of the pushed
        // records too, as it is left out of the loaded ones.
        [Fact]
        public void PushedRecordsOfAnUncheckedTypeAreLeftOut()
        {
            Guid login = Guid.NewGuid(), logout = Guid.NewGuid();
            var subtype = new EventSubtypeVm(null) { Children = { ConcreteType(login), ConcreteType(logout) } };
            subtype.Children[0].IsChecked = true;
            var settings = new SessionLogSettingVm { NumberRecords = 10 };
            typeof(SessionLogSettingVm).GetProperty("FilterTree").SetValue(settings, new List<ICheckableItemVm> { new EventGeneralTypeVm(null) { Children = { subtype } } });
            var vm = new SessionLogVm(settings);
            try
            {
                vm.ConsumeEvent(Record("admin", "in", login));
                vm.ConsumeEvent(Record("admin", "out", logout));

                Assert.Equal(new[] { "in" }, vm.Events.Select(e => e.Message));
            }
            finally
            {
                vm.Dispose();
            }
        }
    }
}
