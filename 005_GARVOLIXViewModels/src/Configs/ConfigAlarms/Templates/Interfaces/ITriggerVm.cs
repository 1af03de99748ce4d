using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages;
using GARVOLIX.ViewModels.TwiceRecords.Interfaces;
using System;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces
{
    /// <summary>
    /// Интерфейс VM триггера.
    /// </summary>
    public interface ITriggerVm : IRecord<ITriggerVm>
    {
        /// <summary>
        /// Номер.
        /// </summary>
        int Number { get; set; }

        /// <summary>
        /// Идентификатор триггера.
        /// </summary>
        Guid TriggerGuid { get; }

        /// <summary>
        /// Тип триггера.
        /// </summary>
        TemplateTriggerType Type { get; }

        /// <summary>
        /// Описание типа триггера.
        /// </summary>
        string TriggerTypeDescription { get; }

        /// <summary>
        /// Описание источника.
        /// </summary>
        string SourceDescription { get; }

        /// <summary>
        /// Описание параметра триггера.
        /// </summary>
        string ParameterDescription { get; }

        /// <summary>
        /// Перезагрузка данных.
        /// </summary>
        void Reload();

        /// <summary>
        /// Обновляет данные.
        /// </summary>
        void RefreshData();

        /// <summary>
        /// Обновление данных.
        /// </summary>
        /// <param name="triggerVm">VM триггера.</param>
        void Update(ITriggerVm triggerVm);

        /// <summary>
        /// Возвращает триггер.
        /// </summary>
        clTriggerBase GetTrigger();

        /// <summary>
        /// Клонирует VM.
        /// </summary>
        /// <param name="deep">Поверхностное и глубокое клонирование.</param>
        TriggerVm Clone(bool deep);
    }
}
