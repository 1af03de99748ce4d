/*
 * Checks that ArgumentParser reads both argument forms the server receives. One is the separate
 * name and value pairs produced by the cleaner's private serializer. The other is the single
 * name=value form, with or without a leading dash.
 */
using System.Reflection;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.TaskServer.BusinessLogic.CleanConfigurationService;
using GARVOLIX.TaskServer.BusinessLogic.Configs;
using Xunit;

namespace GARVOLIX.Tests.TaskServer
{
    public class ServerArgumentsTests
    {
        /// <summary>
        /// After a database wipe the server registers itself again from the arguments the cleaner
        /// writes ("-serverName" "value" ...); the installer's form is one name=value argument.
        /// </summary>
        [Fact]
        public void Parse_ReadsTheCleanersNameValueArgumentsAndNameEqualsValue()
        {
            var server = new MarshalConfigServer { DisplayName = "Main", IP = "127.0.0.1", Port = 8090, Protocol = "net.tcp" };
            // Calls the cleaner's private static serializer through reflection, so the parser gets
            // exactly the array the cleaner writes.
            var args = (string[])typeof(CleanConfigurationServiceImp)
                .GetMethod("SerializeCurrentServerParametersAsArgs", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { server });

            var parser = new ArgumentParser(args);
            parser.Parse();
            Assert.Equal("Main", parser.ServerName);
            Assert.Equal("127.0.0.1", parser.ServerIp);
            // The port is parsed from its text into the int 8090.
            Assert.Equal(8090, parser.ServerPort);
            Assert.Equal("net.tcp", parser.ServerProtocol);

            // The first argument has no dash and the second has one; both parse, and "false"
            // becomes the bool false.
            parser = new ArgumentParser(new[] { "ConfigurationName=Home", "-TcpIntegrationIsEnabled=false" });
            parser.Parse();
            Assert.Equal("Home", parser.ConfigurationName);
            Assert.False(parser.TcpIntegrationIsEnabled);
        }
    }
}
