using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces
{
    /// <summary>
    /// Device and channel settings, read from and written to the device.
    /// </summary>
    internal interface ISettingsImp : ISettingsFacade
    {
    }
}
