/*
 * Extends the server config facade with reading the current main-server configuration section and
 * registering this server's node settings when they are absent. It also looks up server configs by
 * system Guid or server id and checks whether one exists.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Nodes;
using GARVOLIX.TaskServer.Core.MultiNodes.Configuration;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces
{
    public interface IConfigServerImp : IConfigServerFacade
    {
        MainServerConfigurationSection GetCurrentConfiguration();
        MarshalNodeSettings RegisterIfNotExistServerId();
        List<MarshalConfigServer> GetByConfigSystem(Guid guid);
        MarshalConfigServer GetByServerId(String serverId);
        bool IsExist(Guid guid);
    }
}
