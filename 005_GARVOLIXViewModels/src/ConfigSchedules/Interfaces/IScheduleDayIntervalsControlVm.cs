using System;
using System.Collections.ObjectModel;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Schedule;
using GARVOLIX.ViewModels.ConfigSchedules.CopyDialogs;
using GARVOLIX.ViewModels.ConfigSchedules.HolidaysDialogs;
using GARVOLIX.ViewModels.ConfigSchedules.ScheduleEventArgs;

namespace GARVOLIX.ViewModels.ConfigSchedules.Interfaces
{
    /// <summary>
    /// Контрол работы с часами и интервалами
    /// </summary>
   public interface IScheduleDayIntervalsControlVm
    {
        /// <summary>
        /// Модель дневного расписания
        /// </summary>
       clDailySchedule DailySchedule { get; }

        /// <summary>
        /// Модель расписания
        /// </summary>
       clSchedule SelectedSchedule { get; }

        /// <summary>
        /// Тип дня
        /// </summary>
       MarshalDayType DayOfWeek { get; }

        /// <summary>
        /// Метод копирования интервла
        /// </summary>
        void CopyDailySchedule();
        
        /// <summary>
        /// Событие генерируется при обновлении интервала дня
        /// </summary>
        event EventHandler<ScheduleDayChangedEventArgs> OnScheduleDayChanged;

        /// <summary>
        /// ViewModel интервала
        /// </summary>
        IScheduleIntervalVm SelectedInterval { get; set; }

        /// <summary>
        /// Интервалы дня
        /// </summary>
        ObservableCollection<IScheduleIntervalVm> Intervals { get; set; }

        /// <summary>
        /// Комманда добавления интервала
        /// </summary>
        DelegateCommand AddCommand { get; }
        /// <summary>
        /// Комманда удаления интервала
        /// </summary>
        DelegateCommand DeleteCommand { get; }
        /// <summary>
        /// Комманда сброса интервала по умолчанию
        /// </summary>
        DelegateCommand CleanScheduleCommand { get; }

        /// <summary>
        /// Метод инициализации
        /// </summary>
        void Initialization(clSchedule schedule, clDailySchedule dailySchedule, MarshalDayType dayOfWeek);

        /// <summary>
        /// Событие для запуска диалога копирования
        /// </summary>
        event EventHandler<CopyDailyScheduleEventArgs> OnCopyDialogShow;

        /// <summary>
        /// Коллекция с днями недели отображает все дни недели в режиме редактирования
        /// </summary>
        bool IsInEditMode { get; set; }
    }

    /// <summary>
    /// ViewModel интервала суток
    /// </summary>
    public interface IScheduleIntervalVm
    {
        /// <summary>
        /// Модель дневного интервала
        /// </summary>
        clScheduleInterval Interval { get;}
        /// <summary>
        /// Время старта
        /// </summary>
        TimeSpan StartTime { get; set; }

        /// <summary>
        /// Время срабатывания 
        /// </summary>
        TimeSpan StopTime { get; set; }

        /// <summary>
        /// Значение по умолчанию
        /// </summary>
        TimeSpan DefaultValue { get; }

        /// <summary>
        /// Событие обновления интервала
        /// </summary>
       event EventHandler<ScheduleIntervalChangedEventArgs> OnScheduleIntervalChanged;
    }

    /// <summary>
    /// Контрол работы с расписанием по часам
    /// </summary>
    public interface ISchedulePeriodsControlVm
    {
        /// <summary>
        /// ViewModel контрола интервалов расписания
        /// </summary>
        IScheduleDayIntervalsControlVm DayIntervalsControlVm { get; }

        /// <summary>
        /// Выбранное расписание
        /// </summary>
        clSchedule SelectedSchedule { get; }

        /// <summary>
        /// Расписание для понедельника
        /// </summary>
        clDailySchedule MondaySchedule { get; }

        /// <summary>
        /// Расписание для вторника
        /// </summary>
        clDailySchedule TuesdaySchedule { get; }

        /// <summary>
        /// Расписание для среды
        /// </summary>
        clDailySchedule WednesdaySchedule { get; }

        /// <summary>
        /// Расписание для четверга
        /// </summary>
        clDailySchedule ThursdaySchedule { get; }

        /// <summary>
        /// Расписание для пятницы
        /// </summary>
        clDailySchedule FridaySchedule { get; }

        /// <summary>
        /// Расписание для субботы
        /// </summary>
        clDailySchedule SaturdaySchedule { get; }

        /// <summary>
        /// Расписание для воскресенья
        /// </summary>
        clDailySchedule SundaySchedule { get; }

        /// <summary>
        /// Расписание для праздничных дней
        /// </summary>
        clDailySchedule HolidaySchedule { get; }

        /// <summary>
        /// Выбор вкладки
        /// </summary>
        int SelectedIndexTabItem { get; set; }

        /// <summary>
        /// Комманда копирования дневного интервала
        /// </summary>
        DelegateCommand CopyCommandDailySchedule { get; }

        /// <summary>
        /// Комманда окна календаря
        /// </summary>
        DelegateCommand CalendarDialogCommand { get; }

        /// <summary>
        /// Метод инициализации
        /// </summary>
        void Initialization(clSchedule schedule);

        /// <summary>
        /// Событие для запуска окна календаря
        /// </summary>
        event EventHandler<HolidaysScheduleEventArgs> OnHolidaysDialogShow;

        /// <summary>
        /// Событие обновления дня
        /// </summary>
        event EventHandler<ScheduleDayChangedEventArgs> OnScheduleDayChanged;

        /// <summary>
        /// Коллекция с днями недели отображает все дни недели в режиме редактирования
        /// </summary>
        bool IsInEditMode { get; set; }

    }

    /// <summary>
    /// Контрол для просмотра выделенного расписания
    /// </summary>
    public interface IScheduleWatchControlVm
    {
        /// <summary>
        /// Выделенное расписание
        /// </summary>
       clSchedule SelectedSchedule { get; }

        /// <summary>
        /// Интервалы понедельника
        /// </summary>
       ObservableCollection<clScheduleInterval> MondayScheduleIntervals { get; }

        /// <summary>
        /// Интервалы вторника
        /// </summary>
        ObservableCollection<clScheduleInterval> TuesdayScheduleIntervals { get; }

        /// <summary>
        /// Интервалы среды
        /// </summary>
        ObservableCollection<clScheduleInterval> WednesdayScheduleIntervals { get; }

        /// <summary>
        /// Интервалы четверга
        /// </summary>
        ObservableCollection<clScheduleInterval> ThursdayScheduleIntervals { get; }

        /// <summary>
        /// Интервалы пятницы
        /// </summary>
        ObservableCollection<clScheduleInterval> FridayScheduleIntervals { get; }

        /// <summary>
        /// Интервалы субботы
        /// </summary>
        ObservableCollection<clScheduleInterval> SaturdayScheduleIntervals{ get; }

        /// <summary>
        /// Интервалы воскресенья
        /// </summary>
        ObservableCollection<clScheduleInterval> SundayScheduleIntervals { get; }

        /// <summary>
        /// Интервалы праздничных дней
        /// </summary>
        ObservableCollection<clScheduleInterval> HolidayScheduleIntervals { get; }

        /// <summary>
        /// Метод инициализации
        /// </summary>
        void Initialization(clSchedule schedule);
        
        /// <summary>
        /// Обновление данных
        /// </summary>
        void Refresh();

        /// <summary>
        /// Обновление интервала для дня
        /// </summary>
        void Refresh(MarshalDayType dayType);
    }
}
