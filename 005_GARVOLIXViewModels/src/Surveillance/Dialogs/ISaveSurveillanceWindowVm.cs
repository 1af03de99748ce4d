using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.TaskClient.Tasks;

namespace GARVOLIX.ViewModels.Surveillance.Dialogs
{
    /// <summary>
    /// Интерфейс окна сохранения конфигурации.
    /// </summary>
    public interface ISaveSurveillanceWindowVm
    {
        /// <summary>
        /// Имя конфигурации.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Результат
        /// </summary>
        DialogResultForm DialogResult { get; set; }

        /// <summary>
        /// Команда ОК.
        /// </summary>
        DelegateCommand OkCommand { get; }

        /// <summary>
        /// Команда Отмена.
        /// </summary>
        DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Событие закрытия окна.
        /// </summary>
        event EventHandler OnClose;
    }
}
