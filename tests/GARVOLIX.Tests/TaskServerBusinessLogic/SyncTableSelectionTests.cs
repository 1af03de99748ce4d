using GARVOLIX.Synchronization.Logger;
using GARVOLIX.TaskServer.BusinessLogic.Synchronization;
using Xunit;

namespace GARVOLIX.Tests.TaskServerBusinessLogic
{
    // Servers synchronize configuration (users, devices, channels, alarm rules and their link
    // tables); archive data and logs are described in the schema but never synchronized.
    public class SyncTableSelectionTests
    {
        private class NoLogger : ISyncLogger
        {
            public void Error(string message, params object[] pars) { }
            public void Debug(string message, params object[] pars) { }
        }

        [Theory]
        [InlineData("USERS", true)]
        [InlineData("USER_ROLE_LINK", true)]
        [InlineData("CHANNEL", true)]
        [InlineData("ALARM_RULE_TEMPLATE_LINK", true)]
        [InlineData("EVENT", false)]
        [InlineData("RECORD_FILE", false)]
        [InlineData("SYSTEM_LOG_DEVICE_LINK", false)]
        public void CanSynchronization_OnlyConfigurationTables(string table, bool expected)
        {
            var manager = new OrchestratorManager(new NoLogger());

            Assert.Equal(expected, manager.CanSynchronization(table));
        }
    }
}
