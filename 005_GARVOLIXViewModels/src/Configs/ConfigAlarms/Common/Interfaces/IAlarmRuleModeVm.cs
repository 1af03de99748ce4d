using System.Collections.ObjectModel;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Common.Interfaces
{
    /// <summary>
    /// VM режима работы тревожных правил.
    /// </summary>
    public interface IAlarmRuleModeVm
    {
        /// <summary>
        /// Режим работы тревожного правила.
        /// </summary>
        MarshalAlarmRuleMode Mode { get; set; }

        /// <summary>
        /// Расписание.
        /// </summary>
        clSchedule SelectedSchedule { get; set; }

        /// <summary>
        /// Все расписания.
        /// </summary>
        ObservableCollection<clSchedule> Schedules { get; }
    }
}
