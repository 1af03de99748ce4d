using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Common;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.TwiceTriggers;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces
{
    /// <summary>
    /// Интерфейс VM шаблона.
    /// </summary>
    public interface IAlarmTemplateVm
    {
        /// <summary>
        /// VM окна раюоты с триггенрами.
        /// </summary>
        TriggerGridViewVm TriggerGridViewVm { get; }

        /// <summary>
        /// Добавление триггера.
        /// </summary>
        void Add();

        /// <summary>
        /// Редактирование выбранного триггера.
        /// </summary>
        /// <param name="guid">Идентификатор триггера.</param>
        void Edit(Guid guid);

        /// <summary>
        /// Возвращает результат VM.
        /// </summary>
        ITemplateVm GetResult();

        /// <summary>
        /// Имя.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Заголовок окна.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Результат диалога.
        /// </summary>
        GARVOLIX.TaskClient.Tasks.DialogResultForm DialogResult { get; }

        /// <summary>
        /// Событие срабатывает при изменении окна работы с триггерами.
        /// </summary>
        event EventHandler<AlarmTemplateTriggerEventArgs> OnAlarmTemplateTriggerShow;

        /// <summary>
        /// Событие срабатывает при закрытии окна настроек шаблона.
        /// </summary>
        event EventHandler OnClose;

        /// <summary>
        /// Событие срабатывает при изменении окна работы с двойными триггерами.
        /// </summary>
        event EventHandler<TwiceTriggerWindowShowEventArgs> OnTwiceWindowShow;

        /// <summary>
        /// Команда добавления.
        /// </summary>
        DelegateCommand AddCommand { get; }

        /// <summary>
        /// Команда редактирования.
        /// </summary>
        DelegateCommand EditCommand { get; }

        /// <summary>
        /// Команда удаления.
        /// </summary>
        DelegateCommand DeleteCommand { get; }

        /// <summary>
        /// Команда перемещения строки в верх.
        /// </summary>
        DelegateCommand UpCommand { get; }

        /// <summary>
        /// Команда перемещения строки в низ.
        /// </summary>
        DelegateCommand DownCommand { get; }

        /// <summary>
        /// Команда подтверждения выбора.
        /// </summary>
        DelegateCommand ApplyCommand { get; }
    }
}
