/*
 * Automatic login step that fills a server list for the user to choose from. Initialization shows
 * the busy state and then, on a background task, either restores the last connected server from
 * saved configuration or starts a network discovery. Discovery results arrive later in
 * ServerDiscoveryOnComplete, which turns them into server descriptions. Both paths replace
 * ServerList through AddServerToList and set SelectedServer, which is also the Server used by the
 * inherited login command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.ConfigClient;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase.EventArgs;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Core.Security;
using GARVOLIX.Utils.Logger;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Autorization.Strategies
{
    public class FindServerAutoState : AutorizationBaseState
    {
        private readonly bool _isFindInNetwork;
        /// <summary>
        /// The discovery service is taken from the container when the step is created; the step
        /// subscribes to its OnComplete only for the length of one search.
        /// </summary>
        private readonly IServerDiscoveryBase _serverDiscovery = IoCServiceViewModels.Instance.Get<IServerDiscoveryBase>();
        private readonly AsyncObservableCollection<clConfigServer> _serverList = new AsyncObservableCollection<clConfigServer>();
        private clConfigServer _server;

        public AsyncObservableCollection<clConfigServer> ServerList
        {
            get { return _serverList; }
        }

        public clConfigServer SelectedServer
        {
            get { return _server; }
            set
            {
                _server = value;

                RaisePropertyChanged(() => SelectedServer);
            }
        }

        /// <summary>
        /// With false, which the widget's default constructor uses, saved configuration is tried
        /// before the network; AutoFindCommand passes true.
        /// </summary>
        public FindServerAutoState(bool isFindInNetwork = false)
        {
            _isFindInNetwork = isFindInNetwork;
            ManualCommandVisibility = Visibility.Visible;
        }

        private void ServerDiscoveryOnComplete(object sender, ServerFindCompleteEventArgs e)
        {
            // The handler detaches itself first, so one search delivers at most one result to this
            // step.
            _serverDiscovery.OnComplete -= ServerDiscoveryOnComplete;
            
            try
            {
                FillFromNetwork(e.Servers);
            }
            finally
            {
                // The busy state ends here even if building the list throws;
                // ProccessFindServerExecute(false) also sets the not-found message, whatever the
                // result.
                ProccessFindServerExecute(false);
            }
        }

        public override clConfigServer Server
        {
            get { return _server; }
        }

        public override void Initialization()
        {
            ProccessFindServerExecute(true);

            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                var searching = false;
                try
                {
                    if (_isFindInNetwork)
                    {
                        FindInNetwork();
                        searching = true;
                    }
                    else
                    {
                        // A false result from restoring, for any reason, falls back to a network
                        // search.
                        if (!RestoreFromConfig())
                        {
                            FindInNetwork();
                            searching = true;
                        }
                    }
                }
                finally
                {
                    // When a network search has started, the busy state is cleared once its
                    // results arrive in ServerDiscoveryOnComplete.
                    if (!searching)
                        ProccessFindServerExecute(false);
                }
            });
        }

        private void FindInNetwork()
        {
            _serverDiscovery.OnComplete += ServerDiscoveryOnComplete;
            // 10000 is passed as the search limit; results arrive through the OnComplete event
            // rather than as a return value.
            _serverDiscovery.FindAsync(10000);
        }

        private void FillFromNetwork(List<DiscoveryServerFind> servers)
        {
            // Null or empty results set LoginError and leave the current list and selection
            // untouched.
            if (servers == null || servers.Count == 0)
            {
                LoginError = Resources.FindServerAutoState_ServersNotFounded;
            }
            else
            {
                var list = new List<clConfigServer>(); // server list without system 0
                foreach (var server in servers)
                {
                    var networkContext = server.NetworkContext;

                    // Entries with no network context, or in the default configuration system, are
                    // skipped, so the list can end up empty even when servers answered.
                    if (networkContext == null || networkContext.SystemGuid == ClientParameters.DefaultConfigSystem)
                        continue;

                    var uri = new UriBuilder(server.RemoteAddress);
                    // Missing values fall back to the reply address: the protocol comes from its
                    // scheme, and the IP comes from its host when the server reports no database
                    // IP. IPRemote is always the reply host.
                    var configServer = new clConfigServer
                        {
                            ServerId = networkContext.ServerId,
                            DisplayName = networkContext.DisplayName,
                            Protocol = !string.IsNullOrWhiteSpace(networkContext.Protocol) ? networkContext.Protocol : uri.Scheme,
                            IP = networkContext.IpInDb != null
                                     ? networkContext.IpInDb.Ip
                                     : uri.Host,
                            IPRemote = uri.Host,
                            Port = (ushort) networkContext.Port,
                            ConfigSystemGuid = networkContext.SystemGuid,
                            DisplayConfigSystemName = networkContext.DisplayConfigSystemName,
                            IsActive = true,
                            Version = networkContext.Version,
                        };

                    list.Add(configServer);
                }

                AddServerToList(list);

                // The first server after sorting by IPRemote becomes selected, or null if every
                // entry was skipped.
                SelectedServer = ServerList.FirstOrDefault();
            }
        }

        private bool RestoreFromConfig()
        {
            // Restoring needs both the last connected server id and the saved URL list; otherwise
            // it returns false at once.
            string lastConnectedServerId = ClientParameters.ConfigurationServerId;
            List<string> urls = ClientParameters.ConfigurationServerList;

            if (string.IsNullOrWhiteSpace(lastConnectedServerId) || urls == null || urls.Count == 0)
                return false;

            clConfigServer selectedServer = LoadByUrls(urls, lastConnectedServerId);

            if (selectedServer == null)
                return false;

            return LoadServerFromConfiguration(selectedServer);
        }

        /// <summary>
        /// Tries each saved URL in order and returns the first server whose ServerId equals the
        /// last connected id; failing URLs are logged and skipped, and null means no URL yielded
        /// that server.
        /// </summary>
        private clConfigServer LoadByUrls(List<string> urls, string lastConnectedServerId)
        {
            var list = new List<clConfigServer>();

            foreach (var url in urls)
            {
                try
                {
                    var server = clConfigServer.GetByUrl(url);
                    if (server != null)
                    {
                        list.Add(server);

                        if (server.ServerId.Equals(lastConnectedServerId))
                            return server;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.StackTrace);
                    Logger.Error(ex.Message);
                }
            }
            return null;
        }

        private bool LoadServerFromConfiguration(clConfigServer selectedServer)
        {
            if (selectedServer == null)
                return false;

            // A server whose configuration system cannot be loaded is not restored, which sends
            // Initialization on to network discovery.
            var configSystem = clConfigSystem.GetByGuid(selectedServer.ConfigSystemGuid, selectedServer);
            if (configSystem == null)
                return false;

            selectedServer.IPRemote = GetRemoteIpFromConfig(selectedServer);

            selectedServer.DisplayConfigSystemName = configSystem.Name;

            AddServerToList(new List<clConfigServer> { selectedServer });
            SelectedServer = selectedServer;

            return true;
        }

        /// <summary>
        /// Picks the server IP that matches the host of a saved URL. Example: with saved hosts A
        /// then B and server IPs B and C, the first URL matches nothing and the second returns B.
        /// If a URL cannot be parsed, the server's first IP, when it has one, is returned at once;
        /// null means nothing matched.
        /// </summary>
        private string GetRemoteIpFromConfig(clConfigServer server)
        {
            List<string> urls = ClientParameters.ConfigurationServerList;

            foreach (var url in urls)
            {
                try
                {
                    var uri = new Uri(url);

                    foreach (var ip in server.ServerIps)
                    {
                        if (uri.Host.Equals(ip.Ip))
                        {
                            return ip.Ip;
                        }
                    }
                }
                catch
                {
                    var ip = server.ServerIps.FirstOrDefault();
                    if (ip != null)
                        return ip.Ip;
                }
            }

            return null;
        }

        private void AddServerToList(IEnumerable<clConfigServer> servers)
        {
            // The selection is cleared before the list, so it does not point at a removed item;
            // items are added sorted by IPRemote.
            SelectedServer = null;

            ServerList.Clear();
            foreach (var server in servers.OrderBy(s => s.IPRemote))
            {
                ServerList.Add(server);
            }
        }
    }
}
