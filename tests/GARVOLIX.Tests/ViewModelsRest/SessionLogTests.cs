using System;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.ViewModels.SystemLog;
using Xunit;

namespace GARVOLIX.Tests.ViewModelsRest
{
    /// <summary>
    /// The main window's system log (the session log window): records the server pushes for the
    /// logged-in user come first, and the list keeps the number of records its settings allow.
    /// </summary>
    public class SessionLogTests
    {
        private static SessionLog Record(string login, string message)
        {
            var server = new MarshalConfigServer { ServerId = "node-1", Protocol = "net.tcp", IP = "127.0.0.1" };
            return new SessionLog(server, login, new MarshalSystemLog(server) { Guid = Guid.NewGuid(), Date = DateTime.Now, Message = message });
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
    }
}
