/*
 * Extends the uninstall facade with a parameterless CleanDbIfServerIsNotInConfiguration, plus
 * async and sync cleanups that take a server id string and a deleteAll flag.
 */
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.CleanConfigurationService.Interfaces
{
    interface ICleanConfigurationServiceImp : IUnistallFromConfigFacade
    {
        void CleanDbIfServerIsNotInConfiguration();

        void CleanDbAsync(string serverId, bool deleteAll);

        void CleanDbSync(string serverId, bool deleteAll);
    }
}
