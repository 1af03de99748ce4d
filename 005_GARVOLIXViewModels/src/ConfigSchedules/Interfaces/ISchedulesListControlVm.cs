using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Schedule;
using GARVOLIX.ViewModels.Configs;
using GARVOLIX.ViewModels.ConfigSchedules.ScheduleEventArgs;
using GARVOLIX.ViewModels.Configs.ConfigSchedules;

namespace GARVOLIX.ViewModels.ConfigSchedules.Interfaces
{
    /// <summary>
    ///  ViewModel Контрол отображения расписаний
    /// </summary>
   public interface ISchedulesListControlVm
   {
       /// <summary>
       /// Все расписания
       /// </summary>
        ObservableCollection<clSchedule> Schedules { get; }

       /// <summary>
        /// Выделенное расписание
       /// </summary>
        clSchedule SelectedSchedule { get; set; }

       /// <summary>
        /// Выделенные расписания
       /// </summary>
        System.Collections.IList SelectedSchedules { get; set; }

        /// <summary>
        /// Команда добавления
        /// </summary>
        DelegateCommand AddCommand { get; }

        /// <summary>
        /// Команда удаления
        /// </summary>
        DelegateCommand DeleteCommand { get; }

        /// <summary>
        /// Команда редактирования
        /// </summary>
        DelegateCommand EditCommand { get; }

        /// <summary>
        /// Метод инициализации
        /// </summary>
        void Initialization();

        /// <summary>
        /// Событие - смена выделенного расписания
        /// </summary>
        event EventHandler<SelectedChangedScheduleEventArgs> OnSelectedChangedSchedule;

        /// <summary>
        /// Событие показа окна добавления\редактирования расписания
        /// </summary>
        event EventHandler<GARVOLIX.ViewModels.Configs.ConfigSchedules.ScheduleEventArgs.ScheduleAddEditDialogShowEventArgs> OnScheduleAddEditWindowShow;
    }

    /// <summary>
    ///  ViewModel Контролы работы с расписаниями
    /// </summary>
    public interface ISchedulesViewModel : ITabMain
    {
        /// <summary>
        /// ViewModel контрола списка расписаний
        /// </summary>
        ISchedulesListControlVm SchedulesListControlVm { get; }

        /// <summary>
        /// ViewModel контрола просмотра выбранного расписания
        /// </summary>
        IScheduleWatchControlVm ScheduleWatchControlVm { get; }

        /// <summary>
        /// ViewModel контрола интервалов расписания
        /// </summary>
        ISchedulePeriodsControlVm SchedulePeriodsControlVm { get; }

        /// <summary>
        /// Все расписания
        /// </summary>
        ObservableCollection<clSchedule> Schedules { get; }

        /// <summary>
        /// Режим редактирования
        /// </summary>
        bool IsInEditMode { get; }
    }


}
