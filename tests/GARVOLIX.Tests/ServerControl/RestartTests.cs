/*
 * Tests the restart path. RestartData accepts exactly ten arguments as flag and value pairs, and
 * RestartStrategyContext picks the service or console strategy from the IsService flag.
 * GARVOLIX.ServerControl is run under mono the way the restart code runs it, and must end the old
 * process and then start the given program. In that test, a sleep process plays the old server and
 * a shell script that creates a marker file is the program to start.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GARVOLIX.Exceptions;
using GARVOLIX.TaskServer.Core.Restart.Data;
using GARVOLIX.TaskServer.Core.Restart.Strategy;
using Xunit;

namespace GARVOLIX.Tests.ServerControl
{
    public class RestartTests
    {
        [Fact]
        public void ReadsEachValueAfterItsFlag()
        {
            // "-p" appears twice: the first value becomes the password and the second the process
            // id, so values are taken by position, not looked up by flag.
            var data = new RestartData(new[] { "-l", "admin", "-p", "secret", "-is", "True", "-a", @"C:\srv\GARVOLIX.exe", "-p", "4242" });

            Assert.Equal("admin", data.Login);
            Assert.Equal("secret", data.Password);
            Assert.True(data.IsService);
            Assert.Equal(@"C:\srv\GARVOLIX.exe", data.Application);
            Assert.Equal(4242, data.IdProcess);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(8)]
        [InlineData(11)]
        public void RejectsAnyCountButTen(int count)
        {
            var args = new string[count];
            // Fills "-x" and "1" pairs, so only the count can cause the failure; 0, 8 and 11 all
            // differ from ten.
            for (int i = 0; i < count; i++) args[i] = i % 2 == 0 ? "-x" : "1";
            Assert.Throws<BusinessLogicException>(() => new RestartData(args));
        }

        [Theory]
        [InlineData("yes", "1")]
        [InlineData("False", "pid")]
        public void RejectsBadFlagOrProcessId(string isService, string pid)
        {
            // "yes" is not a value bool.Parse accepts, and "pid" is not an integer; both raise
            // FormatException.
            Assert.Throws<FormatException>(() => new RestartData(new[] { "-l", "a", "-p", "b", "-is", isService, "-a", "app", "-p", pid }));
        }

        [Theory]
        [InlineData(true, typeof(RestartServiceStrategy))]
        [InlineData(false, typeof(RestartConsoleStrategy))]
        public void ServiceFlagChoosesTheStrategy(bool isService, Type expected)
        {
            // The direct constructor takes login, password, service flag, application and process
            // id in that order.
            Assert.IsType(expected, RestartStrategyContext.GetStrategy(new RestartData("admin", "admin", isService, "app", 1)));
        }

        [Fact]
        public void ServerControlEndsTheProcessAndStartsTheProgramAgain()
        {
            string dir = Path.Combine(Path.GetTempPath(), "sc-restart-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string marker = Path.Combine(dir, "started");
            string script = Path.Combine(dir, "server.sh");
            // The script only creates the marker, so finding the marker proves the program was
            // started again.
            File.WriteAllText(script, "#!/bin/sh\ntouch '" + marker + "'\n");
            // The script must be executable, or starting it would fail.
            Process.Start("chmod", "+x " + script).WaitForExit();

            using (var old = Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false }))
            {
                // The program itself, run the way the restart code runs it beside the server.
                string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GARVOLIX.ServerControl.exe");
                var control = new ProcessStartInfo("mono", "\"" + exe + "\" -l admin -p admin -is False -a \"" + script + "\" -p " + old.Id)
                {
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true
                };
                using (var serverControl = Process.Start(control))
                {
                    // Closing standard input right away means any console read in the program gets
                    // end of input and cannot block the test.
                    serverControl.StandardInput.Close();
                    Assert.True(serverControl.WaitForExit(30000));
                    // The program must write nothing to standard output.
                    Assert.Equal("", serverControl.StandardOutput.ReadToEnd());
                }

                // The control program must end the old process well before sleep's 60 seconds run
                // out.
                Assert.True(old.WaitForExit(10000));
                // Polls up to 100 times at 100 ms, about ten seconds, because the script can run
                // after the control program has already exited.
                for (int i = 0; i < 100 && !File.Exists(marker); i++)
                {
                    Thread.Sleep(100);
                }
                Assert.True(File.Exists(marker));
            }
            Directory.Delete(dir, true);
        }
    }
}
