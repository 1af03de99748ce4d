using System;
using DevExpress.Xpf.Mvvm;

namespace GARVOLIX.ViewModels.SystemLog.Interfaces
{
    /// <summary>
    /// Интерфейс настроек журнала событий.
    /// </summary>
    public interface ISystemLogSettingVm
    {
        /// <summary>
        /// Заголовок.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Срок хранения в днях.
        /// </summary>
        int KeepingDay { get; set; }

        /// <summary>
        /// Крайняя границы хранения в днях.
        /// </summary>
        int MinValue { get; }

        /// <summary>
        /// Крайняя границы хранения в днях.
        /// </summary>
        int MaxValue { get; }

        /// <summary>
        /// Команда "Сохранить".
        /// </summary>
        DelegateCommand SaveCommand { get; }

        /// <summary>
        /// Событие сохранения.
        /// </summary>
        event EventHandler SaveEvent;

        /// <summary>
        /// Метод, ставящий все в начальное состоянии.
        /// </summary>
        void Reset();

        /// <summary>
        /// Количество записей.
        /// </summary>
        int NumberRecords { get; set; }

        /// <summary>
        /// Инициализация.
        /// </summary>
        void Initialization();
    }
}
