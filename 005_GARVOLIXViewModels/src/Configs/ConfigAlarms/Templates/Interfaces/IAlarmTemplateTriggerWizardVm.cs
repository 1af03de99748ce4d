using System.Collections.ObjectModel;
using GARVOLIX.TaskClient.Tasks;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces
{
    /// <summary>
    /// VM окна работы с триггером шаблона тревоги.
    /// </summary>
    public interface IAlarmTemplateTriggerWizardVm
    {
        /// <summary>
        /// Заголовок диалогового окна. 
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Добавление триггеров.
        /// </summary>
        void Add();

        /// <summary>
        /// Редактирование триггера.
        /// </summary>
        /// <param name="triggerVm">VM триггера.</param>
        void Edit(ITriggerVm triggerVm);

        /// <summary>
        /// Возвращает результат диалогового окна.
        /// </summary>
        ReadOnlyCollection<ITriggerVm> GetResult();

        /// <summary>
        /// Результат диалогового окна.
        /// </summary>
        DialogResultForm DialogResult { get; }
    }
}
