/*
 * Edits a server's integration settings: IP, port, protocol (TCP or HTTP) and an enabled flag.
 * InitializationData copies the stored entity into the editable properties, IsEdit compares them
 * against that entity, and FillData writes them back and sets IsEdited. IP, Port, Protocols,
 * SelectedProtocol and _entity are inherited from SettingsServerBaseVm.
 */
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems.ServerSettings
{
    public class SettingsIntegrationVm : SettingsServerBaseVm<clConfigIntegration>,
                                        ISettingsIntegrationVm
    {
        public SettingsIntegrationVm()
        {
            // TCP is added first, so it is the default protocol until an entity is loaded.
            Protocols.Add("TCP");
            Protocols.Add("HTTP");
            SelectedProtocol = Protocols.First();
        }

        private bool _isEnabled;

         public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        } 


        public override bool IsEdit
        {
            get
            {
                // With no entity loaded, nothing counts as edited.
                if (_entity == null) return false;

                // Edited when the IP, port, enabled flag or protocol differs; the protocol counts
                // as unchanged when the stored value ends with the selection in any case, e.g.
                // "tcp" or "TCP".
                return !(_entity.IP.Equals(IP) && _entity.Port == Port && _entity.Protocol.EndsWith(SelectedProtocol, true, System.Globalization.CultureInfo.InvariantCulture))||!(_entity.IsEnabled==IsEnabled);
            }
        }

        protected override void InitializationData(clConfigIntegration entity)
        {
            IP = entity.IP;
            Port = entity.Port;
            // Uses a case-insensitive contains match, so a stored "tcp" selects "TCP". A value
            // that contains neither name leaves SelectedProtocol null.
            SelectedProtocol =Protocols.FirstOrDefault(protocol => entity.Protocol.ToUpper().Contains(protocol.ToUpper()));
            IsEnabled = entity.IsEnabled;
        }

        protected override void FillData(clConfigIntegration entity)
        {
            // IsEdit compares against _entity, so it is read before the fields are overwritten.
            // When entity is that same object, reading it afterwards would always give false.
            entity.IsEdited = IsEdit;
            entity.IP = IP;
            entity.Port = Port;
            entity.Protocol = SelectedProtocol;
            entity.IsEnabled = IsEnabled;
        }
    }
}
