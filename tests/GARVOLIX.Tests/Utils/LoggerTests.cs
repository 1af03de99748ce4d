/*
 * Routes NLog into an in-memory target and checks the project Logger. The lines must carry the
 * name it was given, Write must log at Info and Error at Error, and messages are formatted only
 * when arguments are given.
 */
using Logger = GARVOLIX.Utils.Logger.Logger;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace GARVOLIX.Tests.Utils
{
    public class LoggerTests
    {
        [Fact]
        public void FormatsWithArgumentsAndKeepsBracesWithout()
        {
            // The layout puts logger name, level and message on one line, so each assert is a
            // plain string.
            var target = new MemoryTarget { Layout = "${logger}|${level}|${message}" };
            var config = new LoggingConfiguration();
            config.AddRuleForAllLevels(target);
            LogManager.Configuration = config;
            try
            {
                Logger.SetLoggerName("UtilsTest");
                Logger.Write("port {0}", 554);
                // Without arguments the braces stay as text and are not treated as a format.
                Logger.Error("raw {text}");

                // Other tests may log at the same time, so the lines are looked up, not indexed.
                Assert.Contains("UtilsTest|Info|port 554", target.Logs);
                Assert.Contains("UtilsTest|Error|raw {text}", target.Logs);
            }
            finally
            {
                // Resetting the configuration detaches the memory target before later tests run.
                LogManager.Configuration = null;
            }
        }
    }
}
