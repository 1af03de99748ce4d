using System.Diagnostics;
using System.ServiceModel;
using System.Threading;
using GARVOLIX.PlayerServiceAPI;

namespace GARVOLIX.PlayerPoolService
{
    /// <summary>
    /// Player host process started by the client's decoder process pool.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// args: the net.pipe address to open the PlayerHost on, and the id of the parent process.
        /// Runs until the host is shut down or the parent process is gone.
        /// </summary>
        private static void Main(string[] args)
        {
            var playerHost = new PlayerHost();
            var closed = new ManualResetEventSlim();
            playerHost.OnClosed += (s, e) => closed.Set();
            var binding = new NetNamedPipeBinding();
            binding.Security.Mode = NetNamedPipeSecurityMode.None;
            using (var host = new ServiceHost(playerHost))
            {
                host.AddServiceEndpoint(typeof(IPlayerHost), binding, args[0]);
                host.Open();
                var parent = Process.GetProcessById(int.Parse(args[1]));
                while (!closed.Wait(PlayerServiceApiConstants.SEND_ALIVE_TIMEOUT) && !parent.HasExited)
                {
                }
                host.Close();
            }
        }
    }
}
