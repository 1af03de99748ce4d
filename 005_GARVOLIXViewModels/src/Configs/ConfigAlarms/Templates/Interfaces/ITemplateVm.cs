using System;
using System.Collections.ObjectModel;
using GARVOLIX.Client.Alarm.Templates;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces
{
    /// <summary>
    /// Интерфейс VM шаблона тревоги.
    /// </summary>
    public interface ITemplateVm
    {
        /// <summary>
        /// Имя.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Идентификатор шаблона.
        /// </summary>
        Guid TemplateGuid { get; }

        /// <summary>
        /// Созданные триггеры.
        /// </summary>
        ReadOnlyCollection<ITriggerVm> TriggersVm { get; }

        /// <summary>
        /// Перезагрузка данных.
        /// </summary>
        void Reload();

        /// <summary>
        /// Получает шаблон.
        /// </summary>
        clTemplate GetTemplate();

        /// <summary>
        /// Добавление или обновление триггера.
        /// </summary>
        /// <param name="triggerVm">VM триггера.</param>
        void AddOrUpdate(ITriggerVm triggerVm);

        /// <summary>
        /// Удаление триггера.
        /// </summary>
        /// <param name="triggerVm">VM триггера.</param>
        bool Remove(ITriggerVm triggerVm);
    }
}
