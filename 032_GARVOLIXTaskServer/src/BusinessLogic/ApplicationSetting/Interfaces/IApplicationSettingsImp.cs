using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.ApplicationSetting.Interfaces
{
    /// <summary>
    /// Application settings (the alarm window settings).
    /// </summary>
    internal interface IApplicationSettingsImp : IApplicationSettingsFacade
    {
    }
}
