/*
 * Extends the system config facade with registering a configuration if none exists, taking an
 * optional string array, and loading it.
 */
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces
{
    internal interface IConfigSystemImp : IConfigSystemFacade
    {
        void RegisterConfigurationIfNotExist(string[] args = null);

        void LoadConfiguration();
    }
}
