/*
 * Tests the satellite side of the task server. The initializer set through the static
 * SetInitializer runs once across Satellite instances, and DinamycProcessArgsHelper reads ten
 * positional start arguments and refuses malformed ones. The console program is also expected to
 * end along with its parent process. The end-to-end test runs the real executable under mono, with
 * a short sleep process as its parent, and polls the machine's TCP listeners. The unit tests reach
 * the program's private static watch routine and its idle counter by reflection. The initializer,
 * TaskDispatcher.Instance and the counter are static state shared across tests, so the dispatcher
 * is put back in a finally block.
 */
using System;
using System.Linq;
using System.Reflection;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;
using GARVOLIX.TaskServer.Core.Satellite;
using GARVOLIX.TaskServer.Core.Satellite.Tasks;
using GARVOLIX.TaskServer.Core.Tasks.Helpers;
using Xunit;

namespace GARVOLIX.Tests.Satellite
{
    public class SatelliteTests
    {
        /// <summary>
        /// Initializer that counts its calls and returns a fixed value, so a test can tell whether
        /// a result came from it.
        /// </summary>
        private class CountingInitializer : ISatelliteInitializer
        {
            public int Calls;

            public int OnInitializeByMainServer(SatelliteInitData satelliteInitData)
            {
                Calls++;
                return 4242;
            }
        }

        [Fact]
        public void OnlyTheMainServersFirstInitializeRunsTheInitializer()
        {
            var initializer = new CountingInitializer();
            // The initializer is stored statically, so every Satellite created afterwards uses it.
            GARVOLIX.TaskServer.Core.Satellite.Satellite.SetInitializer(initializer);

            Assert.Equal(4242, new GARVOLIX.TaskServer.Core.Satellite.Satellite().Initialize(new SatelliteInitData()));
            // A second, fresh instance still returns 4242 while the call count stays at 1: after
            // the first Initialize, later ones give back the same result without calling the
            // initializer again.
            Assert.Equal(4242, new GARVOLIX.TaskServer.Core.Satellite.Satellite().Initialize(new SatelliteInitData()));
            Assert.Equal(1, initializer.Calls);
        }

        [Fact]
        public void ReadsTheTenPositionalStartArguments()
        {
            // The order is parent process id, then server protocol, address and port, then
            // translator protocol, address and port, then the lowest and highest multicast
            // address, and finally the role.
            var helper = new DinamycProcessArgsHelper(new[] { "1234", "http", "127.0.0.1", "18601", "tcp", "127.0.0.2", "18602", "239.0.0.1", "239.0.0.10", "satellite" });

            Assert.Equal(1234, helper.IdParentProcess);
            Assert.Equal("http", helper.ServerProtocol);
            Assert.Equal("127.0.0.1", helper.ServerIp);
            // Ports are read as ushort, so the expected value needs the cast for Assert.Equal to
            // match.
            Assert.Equal((ushort)18601, helper.ServerPort);
            Assert.Equal("tcp", helper.TranslatorProtocol);
            Assert.Equal("127.0.0.2", helper.TranslatorIp);
            Assert.Equal((ushort)18602, helper.TranslatorPort);
            Assert.Equal("239.0.0.1", helper.LowestUdpMulticastAddress);
            Assert.Equal("239.0.0.10", helper.HighestUdpMulticastAddress);
            Assert.Equal("satellite", helper.Role);
        }

        [Theory]
        [InlineData(typeof(IndexOutOfRangeException), "1234 http 127.0.0.1 18601 tcp 127.0.0.1 18602 239.0.0.1 239.0.0.10")]
        [InlineData(typeof(OverflowException), "1234 http 127.0.0.1 70000 tcp 127.0.0.1 18602 239.0.0.1 239.0.0.10 satellite")]
        public void MalformedStartArgumentsAreRefused(Type error, string args)
        {
            // With nine arguments, reading the tenth index throws IndexOutOfRangeException. A port
            // of 70000 is above ushort's 65535, so parsing it throws OverflowException.
            Assert.Throws(error, () => new DinamycProcessArgsHelper(args.Split(' ')));
        }

        /// <summary>
        /// The satellite program, started as the README says with a parent that ends a few seconds later:
        /// it opens its endpoints while the parent lives and ends by itself once the parent is gone.
        /// </summary>
        [Fact]
        public void TheSatelliteProgram_ServesWhileItsParentLives_AndEndsByItselfAfter()
        {
            // {0} is filled with the parent's process id once the parent is running; 41510 is the
            // server port the test waits for.
            var start = new System.Diagnostics.ProcessStartInfo("mono", "GARVOLIX.StreamServiceConsole.exe {0} http 127.0.0.1 41510 tcp 127.0.0.1 41511 239.0.0.1 239.0.0.10 recording")
                { UseShellExecute = false, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory };
            // MONO_IOMAP=all lets Mono resolve file paths without regard to case or separator
            // style.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            // sleep 6 serves as the parent and ends by itself after six seconds.
            using (var parent = System.Diagnostics.Process.Start("sleep", "6"))
            {
                start.Arguments = string.Format(start.Arguments, parent.Id);
                using (var satellite = System.Diagnostics.Process.Start(start))
                {
                    try
                    {
                        // Polls the active TCP listeners for up to 5000 ms until one is on the
                        // server port, which shows the satellite has opened its endpoint.
                        Assert.True(System.Threading.SpinWait.SpinUntil(() => System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties()
                            .GetActiveTcpListeners().Any(e => e.Port == 41510), 5000), "no endpoint");
                        Assert.False(satellite.HasExited);
                        // Blocks until the parent is gone; from then on the satellite has up to 30
                        // seconds to notice and exit.
                        parent.WaitForExit();

                        Assert.True(satellite.WaitForExit(30000), "the satellite outlived its parent");
                    }
                    finally
                    {
                        // Kills a satellite that is still running, so a failed assertion does not
                        // leave a process behind.
                        if (!satellite.HasExited) satellite.Kill();
                    }
                }
            }
        }

        /// <summary>Runs one pass of the program's watch loop after the given number of idle checks; returns the idle count it ends with.</summary>
        private static int CheckAfter(int idleChecks, int parentProcessId)
        {
            // The true argument makes GetType throw if the program type is missing, instead of
            // returning null.
            var program = Assembly.Load("GARVOLIX.StreamServiceConsole").GetType("GARVOLIX.StreamServiceConsole.Program", true);
            var count = program.GetField("_countTryBeforeExit", BindingFlags.NonPublic | BindingFlags.Static);
            count.SetValue(null, idleChecks);
            // The counter is preset before the single pass; the process id is passed as a boxed
            // int? to match the routine's parameter.
            program.GetMethod("CheckMainProcessRoutine", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { (int?)parentProcessId });
            return (int)count.GetValue(null);
        }

        [Fact]
        public void ExitsAtOnceWhenTheParentProcessIsGone()
        {
            // The id -1 never names a live process, so the parent counts as gone; the counter
            // stays at 2, because that branch adds no idle check.
            Assert.Equal(2, CheckAfter(2, -1));
        }

        [Fact]
        public void ExitsOnTheFifthIdleCheckWhileTheParentLives()
        {
            // The test's own process id is used as a parent that stays alive for the whole test.
            var parent = System.Diagnostics.Process.GetCurrentProcess().Id;
            var saved = TaskDispatcher.Instance;
            try
            {
                // Before the main server initializes the satellite there is no dispatcher, and no task runs.
                TaskDispatcher.Instance = null;
                // Starting from 4, one pass adds an idle check and reaches 5, the fifth check.
                // This must happen both with no dispatcher and with a fresh
                // SatelliteTaskDispatcher that has no tasks.
                Assert.Equal(5, CheckAfter(4, parent));

                TaskDispatcher.Instance = new SatelliteTaskDispatcher();
                Assert.Equal(5, CheckAfter(4, parent));
            }
            finally
            {
                // Puts the shared static dispatcher back so later tests see the original instance.
                TaskDispatcher.Instance = saved;
            }
        }
    }
}
