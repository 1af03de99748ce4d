namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Common
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;

    using DevExpress.Xpf.Mvvm;

    using GARVOLIX.Client.Alarm;
    using GARVOLIX.Client.Schedule;
    using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
    using GARVOLIX.ViewModels.Configs.ConfigAlarms.Common.Interfaces;
    using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.Interfaces;
    using GARVOLIX.TaskClient.Core;

    /// <summary>
    ///     <para>
    ///         Модель представления для настроек режима работы правила.
    ///     </para>
    /// </summary>
    public class AlarmRuleModeVm : ViewModelBase, IAlarmRuleModeVm
    {
        #region Поля

        /// <summary>
        /// Правило тревоги.
        /// </summary>
        private readonly clAlarmRule _alarmRule;

        /// <summary>
        /// Коллекция с доступными расписаниями.
        /// </summary>
        private readonly ObservableCollection<clSchedule> _schedules;

        /// <summary>
        /// Расписание "По умолчанию".
        /// </summary>
        private readonly Lazy<clSchedule> _defaultSchedule =
            new Lazy<clSchedule>(() => clSchedule.GetByGuid(ClientParameters.DefaultSchedule));

        #endregion

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AlarmRuleModeVm"/>.
        /// </summary>
        /// <param name="alarmRule"> Правило тревоги. </param>
        /// <param name="schedules"> Список расписаний. </param>
        public AlarmRuleModeVm(clAlarmRule alarmRule, ObservableCollection<clSchedule> schedules = null)
        {
            // A rule is required because every property reads from or writes to it directly.
            if (alarmRule == null)
            {
                throw new ArgumentNullException("alarmRule");
            }

            _alarmRule = alarmRule;
            // With no list given, all schedules are loaded once here; later changes are not picked
            // up.
            _schedules = schedules ?? new ObservableCollection<clSchedule>(clSchedule.GetAll());
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AlarmRuleModeVm"/>.
        /// </summary>
        /// <param name="alarmRuleVm"> Правило тревоги. </param>
        /// <param name="schedules"> Список расписаний. </param>
        public AlarmRuleModeVm(IAlarmRuleVm alarmRuleVm, ObservableCollection<clSchedule> schedules = null)
            : this(alarmRuleVm.GetAlarmRule(), schedules)
        {
            // Оставлен для удобства.
        }

        #region Реализация интерфейса IAlarmRuleModeVm

        /// <summary>
        /// Режим работы правила.
        /// </summary>
        public MarshalAlarmRuleMode Mode
        {
            get
            {
                return _alarmRule.Mode;
            }

            set
            {
                _alarmRule.Mode = value;
                RaisePropertyChanged("Mode");
            }
        }

        /// <summary>
        /// Ссылка на выбранное расписание для режима работы правила "По расписанию".
        /// </summary>
        public clSchedule SelectedSchedule
        {
            get
            {
                // Fallback order: the rule's own schedule, then the first available schedule, then
                // the default schedule, loaded on first use. The getter never writes the fallback
                // back into the rule.
                return _alarmRule.Schedule
                       ?? _schedules.FirstOrDefault()
                       ?? _defaultSchedule.Value;
            }
            set
            {
                // При установки нового правила может вернуться null.
                if (value == null)
                {
                    // A null assignment from the binding is ignored so the rule keeps its current
                    // schedule.
                    return;
                }

                _alarmRule.Schedule = value;
                RaisePropertyChanged("SelectedSchedule");
            }
        }

        /// <summary>
        /// Расписания, доступные в системе.
        /// </summary>
        public ObservableCollection<clSchedule> Schedules
        {
            get { return _schedules; }
        }

        #endregion
    }
}
