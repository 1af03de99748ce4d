/*
 * Hands out player sessions that run in separate host processes, one vendor per process, and ends
 * those processes once they are no longer needed. GetPlayer reuses the first live host of the
 * vendor that still accepts a player, or starts one through StartHost. It then asks that host for
 * a player address and opens an HwndPlayerProxy on it. ReleasePlayer shuts the player down; once
 * its host holds no players and agrees to exit, RemoveHost asks the host to shut down or kills it.
 * _hosts and every host's Players list are shared state, read and changed only while _lockObject
 * is held; the player's own Shutdown runs outside the lock.
 */
namespace GARVOLIX.MediaSource.MediaSources.Proxy
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;

    using GARVOLIX.MarshalObjects.Marshal;
    using GARVOLIX.PlayerServiceAPI;
    using GARVOLIX.Utils.Logger;

    /// <summary>
    /// Pool of player host processes (GARVOLIX.PlayerPoolService.exe). Each process serves one vendor;
    /// a player is taken from a running process of that vendor while the host accepts one more,
    /// otherwise a new process is started. A host whose last player is released is shut down once it
    /// allows it.
    /// </summary>
    internal class DecoderProcessPoolManager : IDecoderProcessPoolManager
    {
        /// <summary>
        /// The file is looked up in the application's base directory, so the host executable must
        /// be deployed next to this assembly.
        /// </summary>
        private const string HostProcessFileName = "GARVOLIX.PlayerPoolService.exe";

        /// <summary>
        /// Each host gets this prefix plus a fresh Guid as its pipe address, so every host listens
        /// on its own endpoint.
        /// </summary>
        private const string PipeAddressPrefix = "net.pipe://localhost/";

        /// <summary>
        /// Time in ms a started host process gets to open its service.
        /// </summary>
        private const int HostStartTimeout = 10000;

        /// <summary>
        /// With the 10000 ms limit this allows about a hundred connection attempts before StartHost
        /// gives up.
        /// </summary>
        private const int HostStartPollInterval = 100;

        /// <summary>
        /// Per-host state: the process, its control proxy, the vendor it was bound to and the
        /// players it currently serves.
        /// </summary>
        private class HostProcess
        {
            public Process Process;
            public HostServiceProxy Proxy;
            public ushort VendorId;
            /// <summary>
            /// Holds the proxies handed out from this host; only when this list is empty do
            /// GetPlayer and ReleasePlayer consider ending the host.
            /// </summary>
            public readonly List<IHwndPlayer> Players = new List<IHwndPlayer>();
        }

        /// <summary>
        /// A host enters this list only at the end of a successful StartHost and leaves it only
        /// through RemoveHost.
        /// </summary>
        private readonly List<HostProcess> _hosts = new List<HostProcess>();

        private readonly object _lockObject = new object();

        /// <summary>
        /// Returns null when no host could be started or when the host refused the player;
        /// exceptions from StartHost, RunPlayer or GetPlayerId reach the caller.
        /// </summary>
        public IHwndPlayer GetPlayer(MarshalVendor vendor, InstanceContext instanceContext)
        {
            var vendorId = (ushort)vendor.Id;
            lock (_lockObject)
            {
                // ToList takes a copy because CanStartPlayer removes a host that does not answer
                // from _hosts, and that would break an enumeration of the list itself. Example:
                // with vendor 3 hosts A (full) and B (not answering), both are asked, B is
                // removed, and StartHost(3) runs.
                var host = _hosts.ToList().FirstOrDefault(h => h.VendorId == vendorId && CanStartPlayer(h)) ?? StartHost(vendorId);
                if (host == null)
                {
                    return null;
                }

                // A null or empty address is the host's refusal.
                var playerAddress = host.Proxy.RunPlayer(vendorId);
                if (string.IsNullOrEmpty(playerAddress))
                {
                    // A host that refuses and serves no player is ended, so that a refusal leaves no process behind.
                    if (host.Players.Count == 0 && CanKillProcess(host))
                    {
                        RemoveHost(host);
                    }
                    return null;
                }

                // The caller's InstanceContext receives the player's callbacks on this duplex
                // channel.
                var player = new HwndPlayerProxy(instanceContext, CreatePlayerBinding(), new EndpointAddress(playerAddress));
                // GetPlayerId opens the session; every other player call needs it.
                player.GetPlayerId();
                host.Players.Add(player);
                return player;
            }
        }

        /// <summary>
        /// The player is found by reference among all hosts. A player not handed out by this pool
        /// is still shut down and closed, but then no host is considered for removal.
        /// </summary>
        public void ReleasePlayer(IHwndPlayer player)
        {
            if (player == null)
            {
                return;
            }

            HostProcess host;
            lock (_lockObject)
            {
                host = _hosts.FirstOrDefault(h => h.Players.Contains(player));
                if (host != null)
                {
                    host.Players.Remove(player);
                }
            }

            try
            {
                // Runs outside the lock so a slow player does not block other GetPlayer or
                // ReleasePlayer calls; an exception from it still goes through the finally block
                // before reaching the caller.
                player.Shutdown();
            }
            finally
            {
                CloseProxy(player as ICommunicationObject);

                if (host != null)
                {
                    lock (_lockObject)
                    {
                        // The count is read again under the lock because GetPlayer may have added
                        // a player to the same host while Shutdown ran.
                        if (host.Players.Count == 0 && CanKillProcess(host))
                        {
                            RemoveHost(host);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called with the lock held. A host whose process has exited answers false without a
        /// remote call and stays in _hosts; a host that throws a CommunicationException is removed
        /// on the spot.
        /// </summary>
        private bool CanStartPlayer(HostProcess host)
        {
            try
            {
                return !host.Process.HasExited && host.Proxy.CanStartPlayer(host.VendorId);
            }
            catch (CommunicationException ex)
            {
                Logger.Debug("Player host {0} does not answer: {1}", host.Process.Id, ex.Message);
                RemoveHost(host);
                return false;
            }
        }

        /// <summary>
        /// True when the process has already exited, when the host agrees, or when the host cannot
        /// be reached at all, so a host that does not answer is always removed.
        /// </summary>
        private bool CanKillProcess(HostProcess host)
        {
            try
            {
                return host.Process.HasExited || host.Proxy.CanKillProcess();
            }
            catch (CommunicationException)
            {
                return true;
            }
        }

        /// <summary>
        /// Starts a host process on a new pipe address, waits until its service answers and binds it to
        /// the vendor. Returns null when the process does not come up in time.
        /// </summary>
        private HostProcess StartHost(ushort vendorId)
        {
            var address = PipeAddressPrefix + Guid.NewGuid();
            int parentId;
            // The Process object is disposed right away; only its id is kept, and it is passed to
            // the host after the pipe address.
            using (var current = Process.GetCurrentProcess())
            {
                parentId = current.Id;
            }

            var startInfo = new ProcessStartInfo(
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, HostProcessFileName),
                string.Format("{0} {1}", address, parentId))
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };

            var host = new HostProcess { Process = Process.Start(startInfo), VendorId = vendorId };
            Logger.Debug("Player host {0} started for vendor {1} at {2}", host.Process.Id, vendorId, address);

            var watch = Stopwatch.StartNew();
            while (true)
            {
                // A new proxy is created on every attempt because a proxy that has been aborted
                // after a failed call cannot be opened again.
                var proxy = new HostServiceProxy(CreateHostBinding(), new EndpointAddress(address));
                try
                {
                    // The first call that succeeds both shows that the service is listening and
                    // binds the host to the vendor.
                    proxy.SetAssociatedVendor(vendorId);
                    host.Proxy = proxy;
                    break;
                }
                catch (EndpointNotFoundException)
                {
                    proxy.Abort();
                    // Gives up at once if the process has already ended; otherwise it retries
                    // until the timeout, then kills the process so that no unbound host is left
                    // running.
                    if (host.Process.HasExited || watch.ElapsedMilliseconds > HostStartTimeout)
                    {
                        Logger.Debug("Player host {0} did not open {1}", host.Process.Id, address);
                        KillProcess(host.Process);
                        return null;
                    }
                    Thread.Sleep(HostStartPollInterval);
                }
                catch (Exception)
                {
                    // Any other failure kills the process and rethrows, so the host never reaches
                    // _hosts.
                    proxy.Abort();
                    KillProcess(host.Process);
                    throw;
                }
            }

            // StartHost is only called from GetPlayer, which holds the lock, so this add is
            // covered by it.
            _hosts.Add(host);
            return host;
        }

        /// <summary>
        /// The host is taken out of _hosts first, so later lookups no longer see it, whatever the
        /// shutdown does. All callers hold the lock. A host whose process has exited only gets its
        /// proxy closed; a CommunicationException from ShutdownHost falls back to killing the
        /// process.
        /// </summary>
        private void RemoveHost(HostProcess host)
        {
            _hosts.Remove(host);
            try
            {
                if (!host.Process.HasExited)
                {
                    host.Proxy.ShutdownHost();
                }
            }
            catch (CommunicationException)
            {
                KillProcess(host.Process);
            }
            finally
            {
                CloseProxy(host.Proxy);
            }
        }

        /// <summary>
        /// The process can end between the HasExited check and Kill; the InvalidOperationException
        /// raised then is ignored, since the process is gone either way.
        /// </summary>
        private static void KillProcess(Process process)
        {
            try
            {
                if (!process.HasExited)
                {
                    process.Kill();
                }
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// Close can fail on a faulted channel; Abort then tears the channel down, so a broken
        /// channel does not interrupt the caller's cleanup.
        /// </summary>
        private static void CloseProxy(ICommunicationObject proxy)
        {
            if (proxy == null)
            {
                return;
            }

            try
            {
                proxy.Close();
            }
            catch (Exception)
            {
                proxy.Abort();
            }
        }

        private static NetNamedPipeBinding CreateHostBinding()
        {
            var binding = new NetNamedPipeBinding();
            binding.Security.Mode = NetNamedPipeSecurityMode.None;
            return binding;
        }

        /// <summary>
        /// Matches the binding the host opens the player service with.
        /// </summary>
        private static NetNamedPipeBinding CreatePlayerBinding()
        {
            // 10485760 bytes is 10 MiB (10 × 1024 × 1024), the largest message this side accepts
            // from the player. A ReceiveTimeout of TimeSpan.MaxValue keeps the session open
            // however long no message arrives.
            var binding = new NetNamedPipeBinding
            {
                MaxReceivedMessageSize = 10485760,
                ReceiveTimeout = TimeSpan.MaxValue
            };
            binding.Security.Mode = NetNamedPipeSecurityMode.None;
            return binding;
        }
    }
}
