/*
 * Manual login step in which the user types an IP, port and protocol instead of picking a
 * discovered server. Server builds a fresh description from those fields on every read, and
 * SuccessLogged completes it from the server itself before the shared success steps run. The step
 * also records the validation state reported by the view.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GARVOLIX.Client.Configs;
using GARVOLIX.Controls.Helpers;
using GARVOLIX.MarshalObjects.Validator;

namespace GARVOLIX.ViewModels.Autorization.Strategies
{
    public class FindServerManualState : AutorizationBaseState, IValidationHandler
    {
        private readonly List<string> _protocols = new List<string>();
        private string _ip;
        private ushort _port;
        private string _selectedProtocol;
        private bool _hasValidationError;

        public string IP
        {
            get { return _ip; }
            set
            {
                _ip = value;
                RaisePropertyChanged("IP");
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
                RaisePropertyChanged("Port");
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

                RaisePropertyChanged("SelectedProtocol");
            }
        }

        public FindServerManualState()
        {
            _protocols.Add(Resources.ManualServerControlVm_Protocol_TCP);
            _protocols.Add(Resources.ManualServerControlVm_Protocol_HTTP);

            SelectedProtocol = _protocols.FirstOrDefault();

            // The manual-search button is hidden because this step is already the manual one.
            ManualCommandVisibility = Visibility.Collapsed;
        }

        public override clConfigServer Server
        {
            get
            {
                // Only the second protocol entry maps to http; anything else, including null, maps
                // to net.tcp, so the built server always has a non-empty protocol.
                string protocol = _protocols[1].Equals(SelectedProtocol) ? "http" : "net.tcp";

                return new clConfigServer
                    {
                        Protocol = protocol,
                        IP = _ip,
                        Port = _port,
                    };
            }
        }

        protected override void SuccessLogged(clConfigServer selectedServer)
        {
            // A hand-built server has no ServerId or ConfigSystemGuid, so it is replaced by the
            // full description fetched from its URL before the main server id and configuration
            // system are taken from it.
            if (string.IsNullOrEmpty(selectedServer.ServerId) || selectedServer.ConfigSystemGuid == System.Guid.Empty)
            {
                selectedServer = clConfigServer.GetByUrl(selectedServer.Url);
            }

            base.SuccessLogged(selectedServer);
        }

        /// <summary>
        /// Set by HandleValidationError, which ignores the uid argument, so only the latest flag is
        /// kept.
        /// </summary>
        public bool HasValidationError { get => _hasValidationError; set => _hasValidationError = value; }

        public void HandleValidationError(bool hasError, string uid) => HasValidationError = hasError;
    }
}
