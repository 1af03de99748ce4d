using GARVOLIX.Client.Schedule;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.TaskClient.Tasks;

namespace GARVOLIX.ViewModels.ConfigSchedules.CopyDialogs.Interfaces
{
    /// <summary>
    /// ViewModel  диалога копирования дневного интервала
    /// </summary>
    public interface ISchedulesCopyControlVm
    {
        /// <summary>
        /// Скрытый режим копирования
        /// </summary>
        ScheduleCopy HideScheduleCopyMode { get; set; }

        /// <summary>
        /// Режим копирования
        /// </summary>
        ScheduleCopy ScheduleCopyMode { get; set; }

        /// <summary>
        /// Результат диалога
        /// </summary>
        DialogResultForm Result { get; }

        /// <summary>
        /// Команда OK
        /// </summary>
       DelegateCommand OkCommand { get; }

       /// <summary>
       /// Команда Cancel
       /// </summary>
        DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Метод инициализации
        /// </summary>
       void Initialization(clDailySchedule dailySchedule, MarshalDayType dayOfWeek);
    }
}
