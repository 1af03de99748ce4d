/*
 * Implements the first authorization step, which finds a server either from saved client
 * configuration or by network discovery and lets the user log in to it. Initialization runs on a
 * background task: when forced network search is off, it first tries RestoreFromConfig and only
 * falls back to discovery if that returns false. Discovery is asynchronous, so FindInNetwork only
 * starts it and the list is filled later in ServerDiscoveryOnComplete. Both paths end in
 * AddServerToList, which rebuilds ServerList and SelectedServer, and SelectedServer is the Server
 * used by the inherited login. After a successful login the state hands over to
 * EnableListServerState with the same credentials.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase;
using GARVOLIX.Task.Core.NodeBase.DiscoveryBase.EventArgs;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.UpdateArchiveToV2._4.Controls;
using GARVOLIX.Utils;
using GARVOLIX.Utils.Logger;
using GARVOLIX.ViewModels;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.UpdateArchiveToV2._4.Controls
{
	public class FindServerAutoState : ServerBaseState
	{
		#region fields

		private readonly IServerDiscoveryBase _serverDiscovery = IoCServiceViewModels.Instance.Get<IServerDiscoveryBase>();
		private readonly AsyncObservableCollection<clConfigServer> _serverList = new AsyncObservableCollection<clConfigServer>();
		private readonly bool _isFindInNetwork;
		private clConfigServer _server;

		#endregion //fields

		#region properties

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
				Trace.WriteLine("SelectedServer");
				RaisePropertyChanged(() => SelectedServer);
			}
		}
		#endregion //properties

		#region .ctor

		/// <summary>
		/// True skips the saved configuration and always searches the network.
		/// </summary>
		public FindServerAutoState(bool isFindInNetwork = false)
		{
			_isFindInNetwork = isFindInNetwork;
			ManualCommandVisibility = Visibility.Visible;
			IsEditPasswordEnable = true;
		}


		#endregion //.ctor

		#region events handler

		/// <summary>
		/// Unsubscribes itself first, so a later discovery run does not deliver results to this
		/// handler twice.
		/// </summary>
		private void ServerDiscoveryOnComplete(object sender, ServerFindCompleteEventArgs e)
		{
			_serverDiscovery.OnComplete -= ServerDiscoveryOnComplete;
			FillFromNetwork(e.Servers);
		}

		#endregion //events handler

		#region overrides
		public override clConfigServer Server
		{
			get { return _server; }
		}

		public override void Initialization()
		{
			CommandManager.InvalidateRequerySuggested();
			ProccessFindServerExecute(true);
			System.Threading.Tasks.Task.Factory.StartNew(() =>
			{
				try
				{
					if (_isFindInNetwork)
					{
						FindInNetwork();
					}
					else if (!RestoreFromConfig())
					{
						FindInNetwork();
					}
				}
				finally
				{
					ProccessFindServerExecute(false);
					CommandManager.InvalidateRequerySuggested();
				}
			});
		}

		/// <summary>
		/// The base work, including raising OnLogged, runs before the switch to the sync step,
		/// which receives the entered user name and password.
		/// </summary>
		protected override void SuccessLogged(clConfigServer selectedServer)
		{
			base.SuccessLogged(selectedServer);
			RaiseOnNextState(new EnableListServerState(selectedServer)
				                 {
					                 UserName = UserName,
					                 Password = Password
				                 });
		}

		#endregion //overrides

		#region methods

		private void FindInNetwork()
		{
			// subscribe event complete finding server in network
			_serverDiscovery.OnComplete += ServerDiscoveryOnComplete;
			_serverDiscovery.FindAsync(10000);

		}

		private void FillFromNetwork(List<DiscoveryServerFind> servers)
		{
			if (servers == null || servers.Count == 0)
			{
				LoginError = ViewModels.Resources.FindServerAutoState_ServersNotFounded;
			}
			else
			{
				var configServers = new List<clConfigServer>();
				foreach (var item in servers)
				{

					var networkContext = item.NetworkContext;
					if (networkContext == null || networkContext.SystemGuid == ClientParameters.DefaultConfigSystem)
						continue;
					var uri = new UriBuilder(item.RemoteAddress);
					var configServer = new clConfigServer
					{
						ServerId = networkContext.ServerId,
						DisplayName = networkContext.DisplayName,
						Protocol = !string.IsNullOrWhiteSpace(networkContext.Protocol)
													? networkContext.Protocol
													: uri.Scheme,
						IP = networkContext.IpInDb != null
									? networkContext.IpInDb.Ip
									: uri.Host,
						IPRemote = uri.Host,
						Port = (ushort)networkContext.Port,
						ConfigSystemGuid = networkContext.SystemGuid,
						DisplayConfigSystemName = networkContext.DisplayConfigSystemName,
						IsActive = true,
						Version = networkContext.Version
					};
					configServers.Add(configServer);
				}
				AddServerToList(configServers);

				// Selects the first server after sorting, or null when every entry was skipped.
				SelectedServer = ServerList.FirstOrDefault();
			}
		}

		/// <summary>
		/// Returns false when there is no saved server id, no saved URL list, no URL yielding that
		/// server, or no configuration system for it; Initialization then falls back to network
		/// discovery.
		/// </summary>
		private bool RestoreFromConfig()
		{
			var lastServerId = ClientParameters.ConfigurationServerId;
			var serverList = ClientParameters.ConfigurationServerList;

			if (string.IsNullOrWhiteSpace(lastServerId) || serverList == null || serverList.Count == 0)
			{
				return false;
			}

			var selectedServer = LoadByUrls(serverList, lastServerId);

			if (selectedServer == null)
			{
				return false;
			}

			return LoadServerFromConfiguration(selectedServer);
		}

		/// <summary>
		/// Tries each URL in order and returns the first server whose ServerId equals the saved id;
		/// a URL that throws is logged and skipped, and null means no match.
		/// </summary>
		private clConfigServer LoadByUrls(IEnumerable<string> urls, string lastConnectedServerId)
		{
			var servers = new List<clConfigServer>();
			foreach (var configUrl in urls)
			{
				try
				{
					var server = clConfigServer.GetByUrl(configUrl);
					if (server != null)
					{
						servers.Add(server);
						if (server.ServerId.Equals(lastConnectedServerId))
						{
							return server;
						}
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
			{
				return false;
			}

			var configSystem = clConfigSystem.GetByGuid(selectedServer.ConfigSystemGuid, selectedServer);

			if (configSystem == null)
			{
				return false;
			}

			selectedServer.IPRemote = GetRemoteIpFromConfig(selectedServer);
			selectedServer.DisplayConfigSystemName = configSystem.Name;
			AddServerToList(new List<clConfigServer> { selectedServer });
			SelectedServer = selectedServer;
			return true;
		}

		/// <summary>
		/// Returns the first server IP that equals the host of a saved URL. If parsing a URL or
		/// reading the IPs throws, the server's first IP is returned instead, and null results when
		/// nothing matches.
		/// </summary>
		private string GetRemoteIpFromConfig(clConfigServer server)
		{
			var serverList = ClientParameters.ConfigurationServerList;
			Uri uri;
			for (var i = 0; i < serverList.Count; i++)
			{
				try
				{
					uri = new Uri(serverList[i]);
					foreach (var serverIP in server.ServerIps)
					{
						if (uri.Host.Equals(serverIP.Ip))
						{
							// restore IpRemote
							return serverIP.Ip;
						}
					}
				}
				catch
				{
					var first = server.ServerIps.FirstOrDefault();
					if (first != null)
					{
						return first.Ip;
					}
				}
			}
			return null;
		}

		private void AddServerToList(IEnumerable<clConfigServer> servers)
		{
			SelectedServer = null;

			ServerList.Clear();
			foreach (var item in servers.OrderBy(s => s.IPRemote))
			{
				ServerList.Add(item);
			}
		}

		#endregion //methods
	}
}
