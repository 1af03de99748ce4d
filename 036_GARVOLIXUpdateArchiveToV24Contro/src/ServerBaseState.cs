/*
 * Provides the shared base for every authorization step, holding the entered credentials, busy
 * flag, messages and lazily created commands that the view binds to. Subclasses supply Server and
 * may override Initialization and the command handlers; moving to another step means raising
 * OnNextState with the new state, which the widget handles. The login path checks the server on a
 * background task, authenticates it, and on success runs SuccessLogged, which resets the main
 * server, marks configured servers active, refills the configuration server list, sets the user
 * context and raises OnLogged.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Security;
using GARVOLIX.Client.Wcf;
using GARVOLIX.Controls.Resources;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Core.Security;
using GARVOLIX.Utils;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;
using GARVOLIX.ViewModels;
using GARVOLIX.ViewModels.Configs.ConfigSystems;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces;

namespace GARVOLIX.UpdateArchiveToV2._4.Controls
{
	public abstract class ServerBaseState : ViewModelBase
	{
		#region defaultValues

		/// <summary>
		/// Default button text, replaced by states whose login command does something else.
		/// </summary>
		private string _loginCommandText = UiCoreResource.AutorizationControl_LoginCommand;

		#endregion //defaultValues

		#region fields

		private string _loginError;
		private string _userName;
		private string _password;
		private string _message;
		private bool _isInProcessingFind;
		private DelegateCommand _loginCommand;
		private DelegateCommand _autoFindCommand;
		private DelegateCommand _manualCommand;
		private DelegateCommand _CloseCommand;
		private Visibility _manualCommandVisibility;
		private bool _isEditPasswordEnable;

		#endregion //fields

		#region properties

		public abstract clConfigServer Server { get; }

		public string LoginError
		{
			get { return _loginError; }
			set
			{
				_loginError = value;
				RaisePropertyChanged(() => LoginError);
			}
		}
		public string UserName
		{
			get { return _userName; }
			set
			{
				_userName = value;
				RaisePropertyChanged(() => UserName);
			}
		}
		public string Password
		{
			get { return _password; }
			set
			{
				_password = value;
				RaisePropertyChanged(() => Password);
			}
		}
		public string Message
		{
			get { return _message; }
			protected set
			{
				_message = value;
				RaisePropertyChanged(() => Message);
			}
		}
		public bool IsInProcessingFind
		{
			get { return _isInProcessingFind; }
			set
			{
				_isInProcessingFind = value;
				RaisePropertyChanged(() => IsInProcessingFind);
			}
		}
		public bool IsEditPasswordEnable
		{
			get { return _isEditPasswordEnable; }
			set
			{
				_isEditPasswordEnable = value;
				RaisePropertyChanged(() => IsEditPasswordEnable);
			}
		}
		public string LoginCommandText
		{
			get { return _loginCommandText; }
			set
			{
				_loginCommandText = value;
				RaisePropertyChanged(() => LoginCommandText);
			}
		}

		#region commands

		public DelegateCommand LoginCommand
		{
			// Each command is created once on first access; its CanExecute calls the virtual Can
			// method, so subclasses change enablement by overriding it.
			get { return _loginCommand ?? (_loginCommand = new DelegateCommand(LoginInternal, CanLoginInternal)); }
		}

		public Visibility ManualCommandVisibility
		{
			get { return _manualCommandVisibility; }
			protected set
			{
				_manualCommandVisibility = value;
				RaisePropertyChanged(() => ManualCommandVisibility);
			}
		}

		public DelegateCommand ManualCommand
		{
			get { return _manualCommand ?? (_manualCommand = new DelegateCommand(ManualInternal, CanManualInternal)); }
		}

		public DelegateCommand AutoFindCommand
		{
			get { return _autoFindCommand ?? (_autoFindCommand = new DelegateCommand(AutoFindInternal, CanAutoFindInternal)); }
		}

		public DelegateCommand СloseCommand
		{
			get { return _CloseCommand ?? (_CloseCommand = new DelegateCommand(CloseInternal)); }
		}
		#endregion //commands

		#endregion //properties

		#region events

		/// <summary>
		/// Carries the state that should replace this one.
		/// </summary>
		public event StateHandler OnNextState;
		public event EventHandler<EventArgs> OnClose;
		public event EventHandler OnLogged;

		#endregion //events

		#region .ctor

		protected ServerBaseState()
		{
			IsEditPasswordEnable = true;
		}

		#endregion //.ctor

		#region methods

		public virtual void Initialization()
		{
		}

		/// <summary>
		/// Without a subscriber the transition request is dropped.
		/// </summary>
		protected virtual void RaiseOnNextState(ServerBaseState newState)
		{
			if (OnNextState != null)
			{
				OnNextState(newState);
			}
		}

		/// <summary>
		/// Resets the main server and sets its id before loading the configuration system. Activity
		/// flags from CheckEnableServer are set before ConfigurationServerListHelper.Fill is
		/// called, and the user context is set before OnLogged fires, so listeners see a complete
		/// login.
		/// </summary>
		protected virtual void SuccessLogged(clConfigServer selectedServer)
		{
			ProcessManager.ResetMainServer();
			ProcessManager.MainServerId = selectedServer.ServerId;

			var configSystem = clConfigSystem.GetByGuid(selectedServer.ConfigSystemGuid, selectedServer);
			IoCServiceViewModels.Instance.Get<IConfigServerVm>().ResetCurrent();
			CheckEnableServer(configSystem);
			ConfigurationServerListHelper.Fill(configSystem, true, selectedServer.ServerId);

			var context = new DesktopUserContext(UserName);
			var meta = ServerHolder.Instance.Get(selectedServer.ServerId);
			ClientParameters.SetUserContext(context, meta);

			if (OnLogged != null)
			{
				OnLogged(this, EventArgs.Empty);
			}
		}

		protected virtual bool CanManualInternal()
		{
			return true;
		}
		protected virtual void ManualInternal()
		{
			RaiseOnNextState(new FindServerManualState());
		}
		protected virtual bool CanAutoFindInternal()
		{
			return true;
		}
		protected virtual void AutoFindInternal()
		{
			RaiseOnNextState(new FindServerAutoState(true));
		}

		/// <summary>
		/// Does nothing unless OnClose has a subscriber; after notifying, the application shuts
		/// down when a main window exists.
		/// </summary>
		protected void CloseInternal()
		{
			if (OnClose != null)
			{
				OnClose(this, EventArgs.Empty);
				if (Application.Current.MainWindow != null)
				{
					Application.Current.Shutdown();
				}
			}
		}

		/// <summary>
		/// Login needs a server with a protocol plus a non-empty user name and password.
		/// </summary>
		protected virtual bool CanLoginInternal()
		{
			return Server != null
					 && !string.IsNullOrEmpty(Server.Protocol)
					 && !string.IsNullOrEmpty(Password)
					 && !string.IsNullOrEmpty(UserName);
		}

		/// <summary>
		/// Server is captured before the task starts, so a selection change during the attempt does
		/// not affect it. Each rejection sets LoginError and returns, an exception is only logged,
		/// and the finally block always clears the busy state.
		/// </summary>
		protected virtual void LoginInternal()
		{
			ProccessLoginExecute(true);
			var selectedServer = Server;
			System.Threading.Tasks.Task.Factory.StartNew(() =>
			{
				try
				{
					if (!selectedServer.IsCheckEnabled() || selectedServer.ConfigSystemGuid == ClientParameters.DefaultConfigSystem)
					{
						LoginError = ViewModels.Resources.AutorizationBaseState_ServerNotFounded;
						return;
					}
					// если не был загружен из синхронизации в конфигурации
					if (selectedServer.ConfigSystemGuid == Guid.Empty)
					{
						var server = clConfigServer.GetByUrl(selectedServer.Url);
						if (server.ConfigSystemGuid == ClientParameters.DefaultConfigSystem)
						{
							LoginError = ViewModels.Resources.AutorizationBaseState_ServerNotFounded;
							return;
						}
					}

					// если не удалось залогиниться
					if (!clAuthorizationManager.Login(selectedServer, UserName, Password))
					{
						LoginError = ViewModels.Resources.AutorizationBaseState_LogginError;
						return;
					}
					SuccessLogged(selectedServer);
				}
				catch (Exception ex)
				{
					Logger.Error(ex.Message);
					Logger.Error(ex.StackTrace);
				}
				finally
				{
					ProccessLoginExecute(false);
				}
			});
		}
		
		protected virtual void ProccessFindServerExecute(bool isStart)
		{
			IsInProcessingFind = isStart;
			Message = isStart
							  ? ViewModels.Resources.FindServerControl_Processing
							  : ViewModels.Resources.FindServerControl_ProcessingNotFounded;
		}

		protected virtual void CheckEnableServer(clConfigSystem configSystem)
		{
			foreach (var configServer in configSystem.ConfigServers)
			{
				var checkIp = configServer.IPRemote;
				if (configServer.IPRemote == "0.0.0.0")
				{
					var firstIp = configServer.ServerIps.FirstOrDefault();
					if (firstIp != null)
					{
						configServer.IP = firstIp.Ip;
						checkIp = firstIp.Ip;
					}
				}
				configServer.IsActive = clConfigServer.IsCheckEnabled(configServer.Protocol, checkIp, configServer.Port, null);
			}
		}

		/// <summary>
		/// Shows the login progress text while busy and clears it when done.
		/// </summary>
		private void ProccessLoginExecute(bool isStart)
		{
			IsInProcessingFind = isStart;
			Message = isStart
							  ? ViewModels.Resources.AutorizationState_ProcessLoginnig
							  : string.Empty;
		}

		#endregion //methods
	}
}
