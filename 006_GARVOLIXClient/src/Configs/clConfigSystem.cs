using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.Configs;

namespace GARVOLIX.Client.Configs
{
    /// <summary>
    /// The client's face of a configuration system (MarshalConfigSystem): its name, its servers and
    /// its workplaces, as the server it was asked of holds them.
    /// </summary>
    public class clConfigSystem : clConfigServerObject
    {
        private List<clConfigServer> _configServers = new List<clConfigServer>();
        private List<clConfigClient> _configClients = new List<clConfigClient>();

        public string Name { get; set; }

        public string DisplayName
        {
            get { return Name; }
        }

        public List<clConfigServer> ConfigServers
        {
            get { return _configServers; }
            set { _configServers = value; }
        }

        public List<clConfigClient> ConfigClients
        {
            get { return _configClients; }
            set { _configClients = value; }
        }

        public clConfigSystem(MarshalConfigSystem mConfigSystem)
        {
            Guid = mConfigSystem.Guid;
            IsCreated = mConfigSystem.IsCreated;
            IsEdited = mConfigSystem.IsEdited;
            IsDeleted = mConfigSystem.IsDeleted;
            if (mConfigSystem.Server != null)
            {
                Server = new clConfigServer(mConfigSystem.Server);
            }
            Name = mConfigSystem.Name;
            if (mConfigSystem.ConfigServers != null)
            {
                ConfigServers = mConfigSystem.ConfigServers.Select(mConfigServer => new clConfigServer(mConfigServer)).ToList();
            }
            if (mConfigSystem.ConfigClients != null)
            {
                ConfigClients = mConfigSystem.ConfigClients.Select(mConfigClient => new clConfigClient(mConfigClient)).ToList();
            }
        }

        public MarshalConfigSystem CreateMarshal()
        {
            return new MarshalConfigSystem(GetMarshalServer())
                       {
                           Guid = Guid,
                           IsCreated = IsCreated,
                           IsEdited = IsEdited,
                           IsDeleted = IsDeleted,
                           Name = Name,
                           ConfigServers = ConfigServers.Select(configServer => configServer.CreateMarshal()).ToList(),
                           ConfigClients = ConfigClients.Select(configClient => configClient.CreateMarshal()).ToList()
                       };
        }

        /// <summary>
        /// Saves the system on the server it was loaded from (the main server when none).
        /// </summary>
        public void Save()
        {
            Guid = ProcessManager.GetConfigSystemFacade(Server).Save(CreateMarshal());
            SetSavedOK();
        }

        /// <summary>
        /// The system as the given server holds it (the main server when none); null when it has
        /// no such system.
        /// </summary>
        public static clConfigSystem GetByGuid(Guid guid, clConfigServer server = null)
        {
            var mConfigSystem = ProcessManager.GetConfigSystemFacade(server).GetByGuid(guid);
            return mConfigSystem != null ? new clConfigSystem(mConfigSystem) : null;
        }

        /// <summary>
        /// Asks the given server (the main server when none) whether a server at the given address
        /// can be added to the system.
        /// </summary>
        public static MarshalCheckManualAddServerResult CheckManualAddServer(string protocol, string ip, ushort port, clConfigServer server = null)
        {
            return ProcessManager.GetConfigSystemFacade(server).CheckManualAddServer(protocol, ip, port);
        }

        public static bool TryRenameClient(string currentWorkplaceName, string newWorkplaceName)
        {
            return ProcessManager.GetConfigSystemFacade().TryRenameClient(currentWorkplaceName, newWorkplaceName);
        }
    }
}
