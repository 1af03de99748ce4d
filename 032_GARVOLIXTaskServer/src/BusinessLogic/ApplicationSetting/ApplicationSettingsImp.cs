/*
 * Serves alarm window settings through the application settings interfaces by forwarding Get to
 * Load and Save to Save on the IAlarmWindowSettingsImp taken from the IoC container when this
 * instance is created.
 */
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Windows;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Rules.Windows;
using GARVOLIX.TaskServer.BusinessLogic.ApplicationSetting.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.TaskServer.BusinessLogic.ApplicationSetting
{
    internal class ApplicationSettingsImp : IApplicationSettingsImp, IApplicationSettingsFacade
    {
        private readonly IAlarmWindowSettingsImp _alarmWindowSettingsImp = IoCServiceServer.Instance.Get<IAlarmWindowSettingsImp>();

        public MarshalAlarmWindowSettings Get()
        {
            return _alarmWindowSettingsImp.Load();
        }
        public void Save(MarshalAlarmWindowSettings settings)
        {
            _alarmWindowSettingsImp.Save(settings);
        }
    }
}
