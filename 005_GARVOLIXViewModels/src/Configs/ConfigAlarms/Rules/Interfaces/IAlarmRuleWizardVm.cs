using System;
using System.Collections.ObjectModel;
using GARVOLIX.TaskClient.Tasks;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Rules.Interfaces
{
    /// <summary>
    /// VM окна правил тревог.
    /// </summary>
    public interface IAlarmRuleWizardVm
    {
        /// <summary>
        /// Заголовок окна.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Имя.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Добавление правила.
        /// </summary>
        void Add();

        /// <summary>
        /// Редактирование правила.
        /// </summary>
        /// <param name="guid">Идентификатор правила тревоги.</param>
        void Edit(Guid guid);

        /// <summary>
        /// Получает результат шаблона.
        /// </summary>
        ReadOnlyCollection<IAlarmRuleVm> GetResult();

        /// <summary>
        /// Результат выбора.
        /// </summary>
        DialogResultForm DialogResult { get; }

    }
}
