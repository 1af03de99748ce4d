namespace GARVOLIX.ViewModels.Configs.ConfigSchedules.ScheduleEventArgs
{
    using System;

    using GARVOLIX.ViewModels.Configs.ConfigSchedules.Interfaces;

    /// <summary>
    /// Классы событий.
    /// </summary>
    public class ScheduleAddEditDialogShowEventArgs : EventArgs
    {
        /// <summary>
        /// Возвращает или задает модель представления редактирования параметров графика работы.
        /// </summary>
        public IScheduleEditViewModel WindowVm { get; private set; }

        /// <summary>
        /// Инициализирует новый экземпляр класса ScheduleAddEditDialogShowEventArgs.
        /// </summary>
        /// <param name="windowVm">Модель представления редактирования параметров графика работы.</param>
        public ScheduleAddEditDialogShowEventArgs(IScheduleEditViewModel windowVm)
        {
            // Carries the edit view model to the handler that shows the add/edit dialog. It is set
            // once here and cannot be replaced.
            this.WindowVm = windowVm;
        }
    }
}
