using System;
using System.Collections.ObjectModel;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;
using GARVOLIX.ViewModels.TwiceRecords.Interfaces;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Rules.Enums;
using GARVOLIX.Client.Alarm.Rules.Base;
using GARVOLIX.Client.Alarm;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.Interfaces
{
    /// <summary>
    /// VM правила тревоги.
    /// </summary>
    public interface IAlarmRuleVm : IRecord<IAlarmRuleVm>
    {
        /// <summary>
        /// Имеются ли изменения, которые не были сохранены.
        /// </summary>
        bool IsEdited { get; }

        /// <summary>
        /// Имя.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Описание события.
        /// </summary>
        string EventDescription { get; }

        /// <summary>
        /// Описание источника события.
        /// </summary>
        string SourceDescription { get; }

        /// <summary>
        /// Описание триггеров.
        /// </summary>
        string TriggerDescription { get; }

        /// <summary>
        /// Идентификатор правила.
        /// </summary>
        Guid AlarmGuid { get; }

        /// <summary>
        /// Возвращает правило тревоги.
        /// </summary>
        clAlarmRule GetAlarmRule();

        /// <summary>
        /// Обновление данных.
        /// </summary>
        void RefreshData();

        /// <summary>
        /// Перезагрузка данных.
        /// </summary>
        void Reload();

        /// <summary>
        /// Тип события.
        /// </summary>
        MarshalAlarmEventType Type { get; }

        /// <summary>
        /// VM режимов работы правил тревог.
        /// </summary>
        Common.Interfaces.IAlarmRuleModeVm AlarmRuleModeVm { get; }

        /// <summary>
        /// Добавляет шаблон.
        /// </summary>
        /// <param name="templateVm">VM шаблона.</param>
        void AddTemplate(ITemplateVm templateVm);

        /// <summary>
        /// Добавляет шаблонны.
        /// </summary>
        /// <param name="templates">Коллекция VM шаблонов.</param>
        void AddTemplate(ReadOnlyCollection<ITemplateVm> templates);

        /// <summary>
        /// Удаление шаблона.
        /// </summary>
        /// <param name="templateVm">VM шаблона.</param>
        void Remove(ITemplateVm templateVm);

        /// <summary>
        /// Проверяет источник тревоги. 
        /// </summary>
        /// <param name="source">Источник тревоги.</param>
        bool SourceEquals(clAlarmSourceBase source);

        /// <summary>
        /// Можно ли изменить режим работы.
        /// </summary>
        bool CanChangeAlarmRuleMode { get; }

    }
}
