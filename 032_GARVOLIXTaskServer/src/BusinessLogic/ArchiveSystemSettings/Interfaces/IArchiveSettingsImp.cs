/*
 * Extends the archive settings facade with a parameterless Get and a lookup by config server Guid.
 * CreateIfNotExist takes a settings Guid, a config server Guid and a settings object, and returns
 * settings.
 */
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.TaskServer.Interface.Interfaces;
using System;

namespace GARVOLIX.TaskServer.BusinessLogic.ArchiveSystemSettings.Interfaces
{
    interface IArchiveSettingsImp : IArchiveSettingsFacade
    {
        MarshalArchiveSettings Get();
        MarshalArchiveSettings GetForServer(Guid configServerGuid);
      
        MarshalArchiveSettings CreateIfNotExist(
            Guid guidArchiveSettings, Guid guidConfigServer, MarshalArchiveSettings mArchiveSettings);
    }
}
