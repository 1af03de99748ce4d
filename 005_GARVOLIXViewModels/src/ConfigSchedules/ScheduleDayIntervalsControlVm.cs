/*
 * Holds the intervals of one day of a schedule as rows of a grid. Initialization stores the
 * schedule, the daily schedule and the day, and then rebuilds Intervals from the model. The add,
 * delete and clear commands change both the clDailySchedule model and the Intervals collection,
 * and then raise OnScheduleDayChanged. Adding a row or editing one reports a single day. Deleting,
 * clearing and copying ask for the whole schedule to be redrawn. Until Initialization gives a
 * daily schedule, the command checks return false and the commands do nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.ConfigSchedules.CopyDialogs;
using GARVOLIX.ViewModels.ConfigSchedules.CopyDialogs.Interfaces;
using GARVOLIX.ViewModels.ConfigSchedules.Helpers;
using GARVOLIX.ViewModels.ConfigSchedules.Interfaces;
using GARVOLIX.ViewModels.ConfigSchedules.ScheduleEventArgs;
using GARVOLIX.ViewModels.Utilities;

namespace GARVOLIX.ViewModels.ConfigSchedules
{
    /// <summary>
    /// ViewModel для элемента дня в сетке расписания внутри временного диапазона
    /// </summary>
    public class ScheduleDayIntervalsControlVm : GridViewModelBase<IScheduleIntervalVm>, IScheduleDayIntervalsControlVm
    {
        /// <summary>
        /// This is the whole schedule. Its IsPermanent flag blocks adding, and it is passed to the
        /// copy helper.
        /// </summary>
        private clSchedule _selectedSchedule;
		/// <summary>
		/// This is sent in the single-day change event and to the copy dialog. Initialization sets
		/// this field directly, so no change notification is raised for DayOfWeek.
		/// </summary>
		private MarshalDayType _dayOfWeek;
		// Флаг режима редактирования ячейки
		private bool _isInEditMode;
        private DelegateCommand _addCommand;
        private DelegateCommand _deleteCommand;
        private DelegateCommand _cleanScheduleCommand;
        private DelegateCommand _copyCommand;
        /// <summary>
        /// The SelectedInterval setter raises no notification, so AddInternal raises it explicitly.
        /// </summary>
        private IScheduleIntervalVm _selectedInterval;
        private clDailySchedule _dailySchedule;
        public bool IsInEditMode
        {
            get { return _isInEditMode; }
            set { _isInEditMode = value; RaisePropertyChanged("IsInEditMode"); }
        }

        /// <summary>
        /// These view models are the rows that the commands add and remove. Each one wraps an
        /// interval of DailySchedule.
        /// </summary>
        private ObservableCollection<IScheduleIntervalVm> _intervals = new ObservableCollection<IScheduleIntervalVm>();
        public event EventHandler<CopyDailyScheduleEventArgs> OnCopyDialogShow;
        public event EventHandler<ScheduleDayChangedEventArgs> OnScheduleDayChanged;

        public ScheduleDayIntervalsControlVm()
        {
            // Each column binds by FieldName to the StartTime or StopTime of an interval view
            // model, and it is shown as a time editor.
            Columns = new ObservableCollection<Column>
                {
                    new Column
                        {
                            FieldName = "StartTime", Header = Resources.DownloadArchiveFragmentsVm_Header_Start,
                            Settings = ColumnType.Time,
                            Width = 150
                        },
                    new Column
                        {
                            FieldName = "StopTime", Header = Resources.DownloadArchiveFragmentsVm_Header_End,
                            Settings = ColumnType.Time,
                            Width = 150
                        }
                };
            Source = new ObservableCollection<IScheduleIntervalVm>();
        }
        
        private bool CanAddInternal()
        {
            // SelectedSchedule is read only when DailySchedule is set. Initialization sets both
            // together.
            return DailySchedule != null && !SelectedSchedule.IsPermanent;
        }


        /// <summary>
        /// The new interval is created by the model. It is wrapped and subscribed so that later
        /// edits also raise the day event. It is appended at the end and is only sorted by start
        /// time on the next InitializationData.
        /// </summary>
        private void AddInternal()
        {
            if (DailySchedule == null)
                return;
            // Добавление в модель нового интервала
            var interval = DailySchedule.Add();
            var intervalVm = new ScheduleIntervalVm(interval);
            intervalVm.OnScheduleIntervalChanged += intervalVm_ScheduleIntervalChanged;
            Intervals.Add(intervalVm);

            // The grid selection is cleared so that only the new row is selected.
            SelectedItems.Clear();
            SelectedInterval = intervalVm;
            RaisePropertyChanged(() => SelectedInterval);
            RaiseScheduleDayChanged();
        }

        private bool CanDeleteInternal()
        {
            return DailySchedule != null && SelectedItems != null && SelectedItems.Count > 0;
        }

        private bool CanCleanSchedul()
        {
            return DailySchedule != null;
        }


        private void DeleteInternal()
        {
            // ToList takes a snapshot of the selection first, because removing rows from Intervals
            // can change SelectedItems during the loop.
            var intervalsForDelete = SelectedItems.ToList();
            foreach (var deleteInterval in intervalsForDelete)
            {
                // Each row is removed from the model and from the view, so the two stay in step.
                DailySchedule.Remove(deleteInterval.Interval);
                Intervals.Remove(deleteInterval);
            }
            // A deletion asks for the whole schedule to be redrawn and not just this day.
            RaiseScheduleDayChanged(true);
            SelectedInterval = null;
        }

        private void CleanScheduleInternal()
        {
            // When nothing is shown there is nothing to clear, so no event is raised.
            if (DailySchedule == null || Intervals.Count <= 0)
                return;

            Intervals.Clear();
            DailySchedule.RemoveAll();
            RaiseScheduleDayChanged(true);
        }

        /// <summary>
        /// Копирование дневного расписания на другие дни
        /// </summary>
        public void CopyDailySchedule()
        {
            // The copy window view model is resolved from the container and filled with the
            // current day. Its Result is read as soon as the OnCopyDialogShow handlers return, so
            // the dialog must have closed by then.
            var windowVm = IoCServiceViewModels.Instance.Get<ISchedulesCopyWindowVm>();
            windowVm.SchedulesCopyControlVm.Initialization(DailySchedule, _dayOfWeek);
            if (OnCopyDialogShow != null)
                OnCopyDialogShow(this, new CopyDailyScheduleEventArgs((windowVm)));
            if (windowVm.SchedulesCopyControlVm.Result == TaskClient.Tasks.DialogResultForm.Cancel)
                return;

            // The helper applies the chosen copy mode, using the whole schedule and this day as
            // the source.
            var copyHelper = new ScheduleCopyHelper(_selectedSchedule, DailySchedule);
            copyHelper.Execute(windowVm.SchedulesCopyControlVm.ScheduleCopyMode);

            // Обновить представление
            InitializationData(DailySchedule);
            RaiseScheduleDayChanged(true);
        }

        /// <summary>
        /// Вызывает событие о том, что интервалы для дня изменились.
        /// </summary>
        /// <param name="allDays">Флаг, указывающий, что расписание очищено за весь период и его надо пересчитать.</param>
        private void RaiseScheduleDayChanged(bool allDays = false)
        {
            // For allDays = true the arguments carry only the flag. Otherwise they carry the
            // stored day, for example one weekday, so only that day is recalculated.
            if (OnScheduleDayChanged != null)
                // если allDays = true, то перерисовывать всё расписание целиком, иначе какой-то день недели
                OnScheduleDayChanged(this, allDays ? new ScheduleDayChangedEventArgs(true) : new ScheduleDayChangedEventArgs(_dayOfWeek));
        }

        public void InitializationData(clDailySchedule dailySchedule)
        {
            // The clearing and each add go through CheckBeginInvokeOnUI. On the UI thread they run
            // at once. From another thread they are queued to the dispatcher, clear first, so
            // Intervals is only touched on the UI thread.
            DispatcherHelper.CheckBeginInvokeOnUI(Intervals.Clear);
            if (dailySchedule != null)
            {
                // Intervals marked IsDeleted are skipped, and the rest are ordered by StartTime.
                // For starts of 12:00, 08:00 and 10:00 the rows come out as 08:00, 10:00, 12:00.
                foreach (var inter in dailySchedule.Intervals.Where(inter => !inter.IsDeleted).ToList().OrderBy(inter => inter.StartTime))
                {
                    var intervalVm = new ScheduleIntervalVm(inter);
                    // Subscribing here means any later edit to a loaded interval reports this day
                    // as changed.
                    intervalVm.OnScheduleIntervalChanged += intervalVm_ScheduleIntervalChanged;
                    DispatcherHelper.CheckBeginInvokeOnUI(() => Intervals.Add(intervalVm));
                }
            }
        }

        /// <summary>
        /// Any change to one interval is reported as a change to this day only.
        /// </summary>
        void intervalVm_ScheduleIntervalChanged(object sender, ScheduleIntervalChangedEventArgs e)
        {
            RaiseScheduleDayChanged();
        }

        /// <summary>
        /// Текущее выбранное расписание, на основании которого отображено дневное расписание
        /// </summary>
        public clDailySchedule DailySchedule
        {
            get { return _dailySchedule; }
            // Only this setter raises a notification during Initialization.
            private set { _dailySchedule = value; RaisePropertyChanged("DailySchedule"); }
        }

		public clSchedule SelectedSchedule { get { return _selectedSchedule; } private set { _selectedSchedule = value; RaisePropertyChanged("SelectedSchedule"); } }

		/// <summary>
		/// День недели для отображения внутренних интервалов
		/// </summary>
		public MarshalDayType DayOfWeek { get { return _dayOfWeek; } private set { _dayOfWeek = value; RaisePropertyChanged("DayOfWeek"); } }

		/// <summary>
		/// Выбранный в списке интервал
		/// </summary>
		public IScheduleIntervalVm SelectedInterval { get { return _selectedInterval; } set { _selectedInterval = value; } }

		/// <summary>
		/// Интервалы дня
		/// </summary> 
		public ObservableCollection<IScheduleIntervalVm> Intervals { get { return _intervals; } set { _intervals = value; } }
        
		/// <summary>
		/// Команда добавления интервала
		/// </summary>
        public DelegateCommand AddCommand
        {
            // Each command is created on first access and reused after that. Its CanExecute
            // delegate decides whether the button is enabled.
            get { return _addCommand ?? (_addCommand = new DelegateCommand(AddInternal, CanAddInternal)); }
        }

		/// <summary>
		/// Команда удаления элемента 
		/// </summary>
        public DelegateCommand DeleteCommand
        {
            get { return _deleteCommand ?? (_deleteCommand = new DelegateCommand(DeleteInternal, CanDeleteInternal)); }
        }

        /// <summary>
		/// Команда очистки расписания
		/// </summary>
        public DelegateCommand CleanScheduleCommand
        {
            get { return _cleanScheduleCommand ?? (_cleanScheduleCommand = new DelegateCommand(CleanScheduleInternal, CanCleanSchedul)); }
        }

	    public void Initialization(clSchedule schedule, clDailySchedule dailySchedule, MarshalDayType dayOfWeek)
	    {
	        // The schedule must be stored before the commands are used, because CanAddInternal and
	        // the copy helper read it.
	        _selectedSchedule = schedule;
	        DailySchedule = dailySchedule;
	        _dayOfWeek = dayOfWeek;
			// Passing null clears the rows, and DailySchedule then stays null, so the commands
			// stay disabled.
			InitializationData(dailySchedule);
	    }
    }
}
