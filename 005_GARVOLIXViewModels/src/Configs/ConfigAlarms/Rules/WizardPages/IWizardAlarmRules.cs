using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GARVOLIX.Client.Schedule;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.Interfaces;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.ViewModels.Wizard.WizardStepStrategy.Interfaces;
using GARVOLIX.Client.Alarm.Rules.Base;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.WizardPages
{
    /// <summary>
    /// Добавление новых, редактирование существующих правил тревог.
    /// </summary>
    public interface IWizardAlarmRules : IWizardObject
    {
        /// <summary>
        /// Тип событий возникающих при работе системы.
        /// </summary>
        MarshalAlarmEventType Type { get; }
       
        /// <summary>
        /// Источники, возникновения тревожного события (каналы или устройства).
        /// </summary>
        ReadOnlyCollection<clAlarmSourceBase> Sources { get; }

        /// <summary>
        /// Действия.
        /// </summary>
        ObservableCollection<ITemplateVm> Templates { get; }

        /// <summary>
        /// VM режима работы правил тревог.
        /// </summary>
        Common.Interfaces.IAlarmRuleModeVm AlarmRuleModeVm { get; }

        /// <summary>
        /// Имя.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Добавляет тип событий.
        /// </summary>
        /// <param name="type">Тип событий.</param>
        void AddEventType(MarshalAlarmEventType type);

        /// <summary>
        /// Добавляет источники.
        /// </summary>
        /// <param name="sources">Источники.</param>
        void AddSource(List<clAlarmSourceBase> sources);

        /// <summary>
        /// Добавляет действия.
        /// </summary>
        /// <param name="templates">Действия.</param>
        void AddTemplates(List<ITemplateVm> templates);

        /// <summary>
        /// Добавляет режим работы.
        /// </summary>
        /// <param name="mode">Тип режима.</param>
        /// <param name="schedule">Расписание.</param>
        void AddMode(MarshalAlarmRuleMode mode, clSchedule schedule = null);

        /// <summary>
        /// Добавляет результат операций.
        /// </summary>
        /// <param name="alarmRules">Результат операций.</param>
        void AddResult(List<IAlarmRuleVm> alarmRules);

        /// <summary>
        /// Вовзвращает результат.
        /// </summary>
        ReadOnlyCollection<IAlarmRuleVm> GetResult();

        /// <summary>
        /// Возвращает уделенные правила также с режимом удаления.
        /// </summary>
        ReadOnlyCollection<IAlarmRuleVm> GetRemovedResult();

        /// <summary>
        /// Выбранные источники.
        /// </summary>
        /// <typeparam name="T">Тип источника.</typeparam>
        List<T> GetAlarmSources<T>() where T : clAlarmSourceBase;

        /// <summary>
        /// Режим редактирования.
        /// </summary>
        bool IsEditor { get; set; }
    }
}
