using DevExpress.Xpf.Mvvm;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.ViewModels.Surveillance
{
    /// <summary>
    /// Panel of the current user in the main window: the configuration server the client works
    /// with and whether that server is reachable now.
    /// </summary>
    public class CurrentUserControlVm : ViewModelBase, ICurrentUserControlVm
    {
        /// <summary>
        /// The server's service display name, or its address when it has none; empty while the
        /// configuration server is unknown.
        /// </summary>
        public string ServerName
        {
            get
            {
                var server = ConfigurationServer;
                if (server == null)
                    return string.Empty;
                return string.IsNullOrEmpty(server.ServiceDisplayName) ? server.Address : server.ServiceDisplayName;
            }
        }

        public bool IsActive
        {
            get
            {
                var server = ConfigurationServer;
                return server != null && server.IsActive;
            }
        }

        private static ServerMetadata ConfigurationServer
        {
            get { return ServerHolder.Instance.GetServer(ClientParameters.ConfigurationServerId); }
        }
    }
}
