using System;

namespace GARVOLIX.ViewModels.ConfigSchedules.CopyDialogs.Interfaces
{
    /// <summary>
    /// ViewModel диалогового окна копирования дневного интервала
    /// </summary>
    public interface ISchedulesCopyWindowVm
    {
        /// <summary>
        /// Заголовок диалога
        /// </summary>
        string Title { get; }

       


        /// <summary>
        /// Изменить интервал для выбранного дня
        /// </summary>
        string GetWindowTitle(DayOfWeek? dayOfWeek);
        /// <summary>
        /// ViewModel  диалога копирования дневного интервала
        /// </summary>
        ISchedulesCopyControlVm SchedulesCopyControlVm { get; }

    }
}
