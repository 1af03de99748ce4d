/*
 * Combines the user window facade with the generic facade base. It adds paired add and delete
 * operations for a config client and for a user, plus SetConfigWindow, which takes an old and a
 * new config window Guid.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.ConfigClient;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.ConfigWindows.Interfaces
{
    interface IConfigUserWindowImp : IConfigUserWindowFacade, IFacadeBase<MarshalConfigUserWindow>
    {
        void AddForConfigClient(MarshalConfigClient mConfigClient);
        void DeleteForConfigClient(MarshalConfigClient mConfigClient);

        void AddForUser(MarshalUser mUser);
        void DeleteForUser(MarshalUser mUser);

        void SetConfigWindow(Guid oldConfigWindowGuid, Guid newConfigWindowGuid);           
    }
}
