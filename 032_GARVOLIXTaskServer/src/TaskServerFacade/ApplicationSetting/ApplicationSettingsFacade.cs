/*
 * Passes alarm window settings straight through to the IApplicationSettingsImp, which is resolved
 * from the IoC container when the facade is constructed. Get and Save add no logic of their own.
 */
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Windows;
using GARVOLIX.TaskServer.BusinessLogic.ApplicationSetting.Interfaces;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.TaskServerFacade.ApplicationSetting
{
    public class ApplicationSettingsFacade : IApplicationSettingsFacade
    {
        private readonly IApplicationSettingsImp _applicationSettingsImp =
            IoCServiceServer.Instance.Get<IApplicationSettingsImp>();

        public MarshalAlarmWindowSettings Get()
        {
            return _applicationSettingsImp.Get();
        }


        public void Save(MarshalAlarmWindowSettings settings)
        {
            _applicationSettingsImp.Save(settings);
        }
    }
}
