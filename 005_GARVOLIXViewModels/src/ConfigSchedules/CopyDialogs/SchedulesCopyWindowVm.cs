/*
 * Window-level view model for the schedule copy dialog. It holds the injected control view model
 * and a Title that starts from a resource string and notifies the view when replaced.
 * GetWindowTitle is a separate lookup that turns a day of the week into its localized name.
 */
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.ConfigSchedules.CopyDialogs.Interfaces;

namespace GARVOLIX.ViewModels.ConfigSchedules.CopyDialogs
{
    /// <summary>
    ///     Модель представления (ViewModel) окна для выбора списка суточных расписаний для копирования
    /// </summary>
    public class SchedulesCopyWindowVm : ViewModelBase, ISchedulesCopyWindowVm
    {
        private ISchedulesCopyControlVm _schedulesCopyControlVm;
        private string _title = Resources.ChannelsSelectDialogWindowVm_CopySchedule;


        public SchedulesCopyWindowVm(ISchedulesCopyControlVm schedulesCopyControlVm)
        {
            SchedulesCopyControlVm = schedulesCopyControlVm;
        }

        public string GetWindowTitle(DayOfWeek? dayOfWeek)
		{
			// A null day, or any value not matched below, falls through to the holiday name, so
			// GetWindowTitle(null) returns Resources.ScheduleHoliday.
			if (dayOfWeek != null)
			{
				switch (dayOfWeek)
				{
					case DayOfWeek.Monday:
						return Resources.ScheduleMonday;

					case DayOfWeek.Tuesday:
						return Resources.ScheduleTuesday;

					case DayOfWeek.Wednesday:
						return Resources.ScheduleWednesday;

					case DayOfWeek.Thursday:
						return Resources.ScheduleThursday;

					case DayOfWeek.Friday:
						return Resources.ScheduleFriday;

					case DayOfWeek.Saturday:
						return Resources.ScheduleSaturday;

					case DayOfWeek.Sunday:
						return Resources.ScheduleSunday;
				}
			}
			return Resources.ScheduleHoliday;
		}
		public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// Set once from the constructor; the private setter keeps callers from swapping it later.
        /// </summary>
        public ISchedulesCopyControlVm SchedulesCopyControlVm { get => _schedulesCopyControlVm; private set => _schedulesCopyControlVm = value; }
    }
}
