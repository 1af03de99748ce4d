/*
 * Starts the player pool host executable twice: the first as a child of the test process, the
 * second with the first host as its parent. The test checks that the second host keeps running
 * while its parent is alive and exits with code 0 once the parent is killed.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace GARVOLIX.Tests.MediaSource
{
    public class PlayerHostProcessTests
    {
        private static Process StartHost(int parentId)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GARVOLIX.PlayerPoolService.exe");
            // The arguments are a named-pipe address, made unique by a fresh Guid so hosts don't
            // share an endpoint, and the id of the process the host should watch.
            return Process.Start(new ProcessStartInfo(exe, string.Format("net.pipe://localhost/{0} {1}", Guid.NewGuid(), parentId))
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true
            });
        }

        [Fact]
        public void HostProcessEndsOnceItsParentIsGone()
        {
            var parent = StartHost(Process.GetCurrentProcess().Id);
            var host = StartHost(parent.Id);
            try
            {
                // The host must still be running after 3 seconds; otherwise the later exit would
                // prove nothing about the parent.
                Assert.False(host.WaitForExit(3000));
                parent.Kill();
                Assert.True(host.WaitForExit(10000));
                Assert.Equal(0, host.ExitCode);
            }
            finally
            {
                // Runs even when an assert fails, so neither child process outlives the test.
                if (!parent.HasExited) parent.Kill();
                if (!host.HasExited) host.Kill();
            }
        }
    }
}
