/*
 * Implements the step after a successful login, which loads all servers of the chosen server's
 * configuration system, checks each for reachability and then runs a synchronization through the
 * login command. Initialization fills ServerList and sets each server's IsActive on a background
 * task. LoginInternal, relabelled as the sync command, runs Synchronization on another task and
 * reports the outcome in ResultSyncMessage. Both tasks toggle the busy state and requery commands
 * at start and end, so button enablement follows the work.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GARVOLIX.Client;
using GARVOLIX.Client.Configs;
using GARVOLIX.UpdateArchiveToV2._4.Controls;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.UpdateArchiveToV2._4.Controls
{
	public class EnableListServerState : ServerBaseState
	{
		#region fields

		private readonly clConfigServer _server;
		private string _resultSyncMessage;
		private readonly AsyncObservableCollection<clConfigServer> _serverList = new AsyncObservableCollection<clConfigServer>();

		#endregion //fields

		#region properties
		public AsyncObservableCollection<clConfigServer> ServerList { get { return _serverList; } }

		public string ResultSyncMessage
		{
			get { return _resultSyncMessage; }
			set
			{
				_resultSyncMessage = value;
				RaisePropertyChanged(() => ResultSyncMessage);
			}
		}

		#endregion //properties

		#region .ctor

		/// <summary>
		/// The login command text becomes the sync text, so the inherited LoginCommand now starts
		/// synchronization, and password editing is turned off.
		/// </summary>
		public EnableListServerState(clConfigServer server)
		{
			_server = server;
			ManualCommandVisibility = Visibility.Visible;
			LoginCommandText = Resource.SyncCommandText;
			IsEditPasswordEnable = false;
		}

		#endregion //.ctor

		#region overrides

		public override clConfigServer Server
		{
			get { return _server; }
		}

		public override void Initialization()
		{
			// need rise first time
			CommandManager.InvalidateRequerySuggested();
			ProccessFindServerExecute(true);
			System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    var configSystem = clConfigSystem.GetByGuid(_server.ConfigSystemGuid, _server);
                    foreach (var configServer in configSystem.ConfigServers)
                    {
                        _serverList.Add(configServer);
                    }
                    // Sets IsActive on every server in the configuration system, and
                    // CanLoginInternal reads those flags.
                    CheckEnableServer(configSystem);
                }
                finally
                {
                    ProccessFindServerExecute(false);
                    CommandManager.InvalidateRequerySuggested();
                }
            });
		}

		/// <summary>
		/// Sync is allowed only before any result message is set and while every listed server is
		/// active, so after one run the command stays disabled; an empty list passes the check.
		/// </summary>
		protected override bool CanLoginInternal()
		{
			return string.IsNullOrEmpty(_resultSyncMessage) && _serverList.All(item => item.IsActive);
		}

		protected override void LoginInternal()
		{
			// need rise first time
			CommandManager.InvalidateRequerySuggested();
			ProccessExecute(true);
			System.Threading.Tasks.Task.Factory.StartNew(() =>
			{
				try
				{
					var synchronizer = new Synchronization();

					var configSystem = clConfigSystem.GetByGuid(_server.ConfigSystemGuid, _server);

					// A server without a Guid borrows the Guid of the configured server with the
					// same ServerId, if one exists, before synchronizing.
					if (_server.Guid == Guid.Empty)
					{
						var oldServer = configSystem.ConfigServers.FirstOrDefault(item => item.ServerId == _server.ServerId);
						if (oldServer != null)
						{
							_server.Guid = oldServer.Guid;
						}
					}
					var result = synchronizer.Execute(_server, configSystem.ConfigServers);
					// On failure the message points at GetLogDirectory, the executing assembly's
					// folder with "\logs" appended.
					ResultSyncMessage = result
																? Resource.SyncSuccess
																: string.Format(Resource.SyncError, GetLogDirectory());
				}
				finally
				{
					ProccessExecute(false);
					CommandManager.InvalidateRequerySuggested();
				}
			});
		}

		private string GetLogDirectory()
		{
			return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\logs";
		}


		/// <summary>
		/// Mirrors ProccessFindServerExecute but shows the sync start and stop messages.
		/// </summary>
		protected virtual void ProccessExecute(bool isStart)
		{
			IsInProcessingFind = isStart;
			Message = isStart ? Resource.StartSync : Resource.StopSync;
		}
		#endregion //overrides
	}
}
