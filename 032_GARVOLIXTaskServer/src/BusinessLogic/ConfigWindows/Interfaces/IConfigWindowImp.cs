/*
 * Combines the config window facade with the generic facade base and adds a parameterless
 * GetDefaultConfigWindow.
 */
using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.ConfigWindows.Interfaces
{
    interface IConfigWindowImp : IConfigWindowFacade, IFacadeBase<MarshalConfigWindow>
    {
        MarshalConfigWindow GetDefaultConfigWindow();
    }
}
