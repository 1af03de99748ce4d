using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms
{
    /// <summary>
    /// VM настроек правил тревог.
    /// </summary>
    public interface IConfigAlarmRuleSettingsVm : ITabMain
    {
        /// <summary>
        /// VM вкладки правил тревог.
        /// </summary>
        IAlarmRulesVm AlarmRulesVm { get; }

        /// <summary>
        /// VM вкладки шаблоннов тревог.
        /// </summary>
        IAlarmTemplatesVm AlarmTemplatesVm { get; }

    }
}
