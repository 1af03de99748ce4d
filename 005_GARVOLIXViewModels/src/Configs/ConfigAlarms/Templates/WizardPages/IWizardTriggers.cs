using System;
using System.Collections.ObjectModel;
using GARVOLIX.Client.Alarm.Templates.Base;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces;
using GARVOLIX.ViewModels.Wizard.WizardStepStrategy.Interfaces;
using GARVOLIX.MarshalObjects.Marshal.Alarm.Templates;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.WizardPages
{
    /// <summary>
    /// Перечень триггеров, в качестве состояния начала действия можно использовать только один триггер.  
    /// </summary>
    public interface IWizardTriggers : IWizardObject
    {
        /// <summary>
        /// Является ли режим редакторования. 
        /// </summary>
        bool IsEditor { get; set; }

        /// <summary>
        /// Список триггеров.
        /// </summary>
        ReadOnlyCollection<ITriggerVm> Triggers { get; }

        /// <summary>
        /// Список удаленных триггерлв.
        /// </summary>
        ReadOnlyCollection<ITriggerVm> RemoveTriggers { get; }

        /// <summary>
        /// Добавляет триггер.
        /// </summary>
        /// <param name="trigger">Триггер.</param>
        void Add(clTriggerBase trigger);

        /// <summary>
        /// Удаление триггера.
        /// </summary>
        /// <param name="triggerVm">VM триггера.</param>
        void Remove(ITriggerVm triggerVm);

        /// <summary>
        /// Удаление триггера.
        /// </summary>
        /// <param name="trigger">Триггер.</param>
        void Remove(clTriggerBase trigger);

        /// <summary>
        /// Удаление всех триггеров.
        /// </summary>
        void RemoveAll();

        /// <summary>
        /// Тип триггера.
        /// </summary>
        WizardTriggerType Type { get; set; }
    }

    /// <summary>
    /// Тип триггревго окна.
    /// </summary>
    public enum WizardTriggerType
    {
        /// <summary>
        /// Запись.
        /// </summary>
        Record,

        /// <summary>
        /// Тревога.
        /// </summary>
        Alarm,

        /// <summary>
        /// Открыть окно.
        /// </summary>
        OpenWindow,

        /// <summary>
        /// Проиграть звук.
        /// </summary>
        PlaySound,

        /// <summary>
        /// Перевод камеры в предустановленное состояние.
        /// </summary>
        PresetTransfer
    }
}
