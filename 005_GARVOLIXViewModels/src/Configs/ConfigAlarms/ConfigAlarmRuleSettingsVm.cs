/*
 * Tab view model that holds the rule and template view models. On each tab switch it shows the
 * chosen child's header and calls that child's Initialization, so a page reloads every time it is
 * shown.
 */
namespace GARVOLIX.ViewModels.Configs.ConfigAlarms
{
    using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.Interfaces;
    using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;

    /// <summary>
    ///     <para>
    ///         Модель представления для вкладки "Правила и шаблоны".
    ///     </para>
    /// </summary>
    public class ConfigAlarmRuleSettingsVm : TabMain, IConfigAlarmRuleSettingsVm, ITabMain
    {
        #region Конструктор

        /// <summary>
        /// Neither argument is checked for null, yet SwitchTabPage dereferences whichever one is
        /// chosen.
        /// </summary>
        public ConfigAlarmRuleSettingsVm(IAlarmRulesVm alarmRulesVm, IAlarmTemplatesVm alarmTemplatesVm)
        {
            AlarmRulesVm = alarmRulesVm;
            AlarmTemplatesVm = alarmTemplatesVm;
        }

        #endregion

        /// <summary>
        /// Модель представления для настроек правил.
        /// </summary>
        public IAlarmRulesVm AlarmRulesVm { get; private set; }

        /// <summary>
        /// Модель представления для настроек шаблонов.
        /// </summary>
        public IAlarmTemplatesVm AlarmTemplatesVm { get; private set; }

        protected override void SwitchTabPage(int index)
        {
            switch (index)
            {
                // Index 0 is the rules page and 1 is the templates page; any other index changes
                // nothing.
                case 0:
                    SelectedTabItemHeader = AlarmRulesVm.Header;
                    AlarmRulesVm.Initialization();
                    break;
                case 1:
                    SelectedTabItemHeader = AlarmTemplatesVm.Header;
                    AlarmTemplatesVm.Initialization();
                    break;
            }
        }
    }
}
