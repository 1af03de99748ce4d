using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects.Validator;

namespace GARVOLIX.UpdateArchiveToV2._4.Controls
{
	/// <summary>
	/// Sign-in state for a server address typed in by hand; after sign-in it moves to the server
	/// list state, as the search state does.
	/// </summary>
	public class FindServerManualState : ServerBaseState
	{
		#region fields

		private readonly List<string> _protocols = new List<string>();
		private string _ip;
		private ushort _port;
		private string _selectedProtocol;

		#endregion //fields

		#region properties

		public string IP
		{
			get { return _ip; }
			set
			{
				_ip = value;
				RaisePropertyChanged(() => IP);
			}
		}

		public string MaskIP
		{
			get { return ResourceValidate.PatternIp; }
		}

		public ushort Port
		{
			get { return _port; }
			set
			{
				_port = value;
				RaisePropertyChanged(() => Port);
			}
		}

		public string MaskPort
		{
			get { return ResourceValidate.PatternPort; }
		}

		public List<string> Protocols
		{
			get { return _protocols; }
		}

		public string SelectedProtocol
		{
			get { return _selectedProtocol; }
			set
			{
				_selectedProtocol = value;
				RaisePropertyChanged(() => SelectedProtocol);
			}
		}

		#endregion //properties

		#region .ctor

		public FindServerManualState()
		{
			_protocols.Add(ViewModels.Resources.ManualServerControlVm_Protocol_TCP);
			_protocols.Add(ViewModels.Resources.ManualServerControlVm_Protocol_HTTP);

			SelectedProtocol = _protocols.FirstOrDefault();

			ManualCommandVisibility = Visibility.Collapsed;
			IsEditPasswordEnable = true;
		}

		#endregion //.ctor

		#region overrides

		public override clConfigServer Server
		{
			get
			{
				// The second protocol entry maps to "http", any other choice to "net.tcp".
				var protocol = _protocols[1].Equals(SelectedProtocol) ? "http" : "net.tcp";

				return new clConfigServer
				{
					Protocol = protocol,
					IP = _ip,
					Port = _port,
				};
			}
		}

		/// <summary>
		/// A hand-entered server has no id or system, so these are loaded by URL first.
		/// </summary>
		protected override void SuccessLogged(clConfigServer selectedServer)
		{
			if (string.IsNullOrEmpty(selectedServer.ServerId) || selectedServer.ConfigSystemGuid == System.Guid.Empty)
			{
				selectedServer = clConfigServer.GetByUrl(selectedServer.Url);
			}

			base.SuccessLogged(selectedServer);
			RaiseOnNextState(new EnableListServerState(selectedServer)
				                 {
					                 UserName = UserName,
					                 Password = Password
				                 });
		}

		#endregion //overrides
	}
}
