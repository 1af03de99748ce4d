using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.Configs.ConfigAlarms.Common;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Configs.ConfigAlarms.Templates.Interfaces
{
    /// <summary>
    /// Интерфейс VM списка шаблонов тревоги.
    /// </summary>
    public interface IAlarmTemplatesVm : ITabHeader
    {
        /// <summary>
        /// Шаблоны-
        /// </summary>
        AsyncObservableCollection<ITemplateVm> Templates { get; }

        /// <summary>
        /// Выделенный шаблон.
        /// </summary>
        ITemplateVm SelectedTemplate { get; set; }

        /// <summary>
        /// VM грида просмотра триггеров.
        /// </summary>
        TriggerGridViewVm TriggerGridViewVm { get; }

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
        /// Срабатывает при вызове события связанного с шаблонами тревог.
        /// </summary>
        event EventHandler<AlarmTemplateEventArgs> OnAlarmTemplateShow;

        /// <summary>
        /// Инициализация.
        /// </summary>
        void Initialization();
    }
}
