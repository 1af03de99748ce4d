/*
 * Combines the auto-login facade with the generic facade base for MarshalAutoLoginClient, adding
 * removal by server id string and by client Guid.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.ConfigClient;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.ConfigClient.Interfaces
{
    public interface IAutoLoginClientImp : IAutoLoginClientFacade, IFacadeBase<MarshalAutoLoginClient>
    {
        void RemoveForServer(String serverId);

        void RemoveForClient(Guid clientId);
    }
}
