/*
 * View model for editing one schedule, one tab at a time: tabs 0–6 stand for Monday to Sunday and
 * tab 7 for holidays. Initialization stores the schedule and reloads the current tab. Changing the
 * tab index loads that day's daily schedule into the shared day-intervals child view model, and
 * the child's day-changed event is passed on to this class's subscribers. The calendar command
 * raises OnHolidaysDialogShow and reads the dialog result as soon as the handlers return. It then
 * brings the schedule's holiday dates in line with the dates picked in the dialog.
 */
using System;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.ConfigSchedules.HolidaysDialogs;
using GARVOLIX.ViewModels.ConfigSchedules.HolidaysDialogs.Interfaces;
using GARVOLIX.ViewModels.ConfigSchedules.Interfaces;
using GARVOLIX.ViewModels.ConfigSchedules.ScheduleEventArgs;

namespace GARVOLIX.ViewModels.ConfigSchedules
{
	public class SchedulePeriodsControlVm: ViewModelBase, ISchedulePeriodsControlVm
	{
		private bool _isInEditMode;

		/// <summary>
		/// The setter raises the change notification on every assignment, even when the value is
		/// the same.
		/// </summary>
		public bool IsInEditMode
		{
			get { return _isInEditMode; }
			set
			{
				_isInEditMode = value;
				RaisePropertyChanged(() => IsInEditMode);
			}
		}

		/// <summary>
		/// One child view model serves every tab; its day-changed event is subscribed once here.
		/// </summary>
		public SchedulePeriodsControlVm(IScheduleDayIntervalsControlVm dayIntervalsControlVm)
		{
			DayIntervalsControlVm = dayIntervalsControlVm;
			DayIntervalsControlVm.OnScheduleDayChanged += DayIntervalsControlVm_OnScheduleDayChanged;
		}

		/// <summary>
		/// Re-raises the child's event with this view model as sender and the same arguments; with
		/// no subscribers nothing happens.
		/// </summary>
		private void DayIntervalsControlVm_OnScheduleDayChanged(object sender, ScheduleDayChangedEventArgs e)
		{
			if(OnScheduleDayChanged != null)
			OnScheduleDayChanged(this, e);
		}

		/// <summary>
		/// Each case fetches the day's schedule again, stores it in the matching day property and
		/// passes it to the child. For example, index 3 loads Thursday. With no selected schedule
		/// both the property and the child's daily schedule become null. Indices above 7 or below
		/// -1 leave everything as it was.
		/// </summary>
		private void InitializationTab(int index)
		{
			switch(index)
			{
				// -1 is handled like tab 0, so Monday is loaded.
				case -1:
				case 0:
					MondaySchedule = SelectedSchedule != null
						? SelectedSchedule.GetDailyScheduleByDayOfWeek(MarshalDayType.Monday)
						: null;
					DayIntervalsControlVm.Initialization(SelectedSchedule, MondaySchedule, MarshalDayType.Monday);
					break;
				case 1:
					TuesdaySchedule = SelectedSchedule != null
						?SelectedSchedule.GetDailyScheduleByDayOfWeek(MarshalDayType.Tuesday)
						: null;
					DayIntervalsControlVm.Initialization(SelectedSchedule, TuesdaySchedule, MarshalDayType.Tuesday);
					break;
				case 2:
					WednesdaySchedule = SelectedSchedule != null
						? SelectedSchedule.GetDailyScheduleByDayOfWeek(MarshalDayType.Wednesday)
						: null;
					DayIntervalsControlVm.Initialization(SelectedSchedule, WednesdaySchedule, MarshalDayType.Wednesday);
					break;
				case 3:
					ThursdaySchedule = SelectedSchedule != null
						? SelectedSchedule.GetDailyScheduleByDayOfWeek(MarshalDayType.Thursday)
						: null;
					DayIntervalsControlVm.Initialization(SelectedSchedule, ThursdaySchedule, MarshalDayType.Thursday);
					break;
				case 4:
					FridaySchedule = SelectedSchedule != null
						? SelectedSchedule.GetDailyScheduleByDayOfWeek(MarshalDayType.Friday)
						: null;
					DayIntervalsControlVm.Initialization(SelectedSchedule, FridaySchedule, MarshalDayType.Friday);
					break;
				case 5:
					SaturdaySchedule = SelectedSchedule != null
						? SelectedSchedule.GetDailyScheduleByDayOfWeek(MarshalDayType.Saturday)
						: null;
					DayIntervalsControlVm.Initialization(SelectedSchedule, SaturdaySchedule, MarshalDayType.Saturday);
					break;
				case 6:
					SundaySchedule = SelectedSchedule != null
						? SelectedSchedule.GetDailyScheduleByDayOfWeek(MarshalDayType.Sunday)
						: null;
					DayIntervalsControlVm.Initialization(SelectedSchedule, SundaySchedule, MarshalDayType.Sunday);
					break;
				case 7:
					HolidaySchedule = SelectedSchedule != null
						? SelectedSchedule.GetDailyScheduleByDayOfWeek(MarshalDayType.Holiday)
						: null;
					DayIntervalsControlVm.Initialization(SelectedSchedule, HolidaySchedule, MarshalDayType.Holiday);
					break;
			}
		}

		#region CopyCommandDailySchedule

		private DelegateCommand _copyCommand;

		public DelegateCommand CopyCommandDailySchedule
		{
			// Created on first use; it can run only while the child has a daily schedule loaded.
			get { return _copyCommand ?? (_copyCommand = new DelegateCommand(CopyInternal, CanCopyInternal)); }
		}
		private bool CanCopyInternal()
		{
			return DayIntervalsControlVm.DailySchedule != null;
		}
		private void CopyInternal()
		{
			DayIntervalsControlVm.CopyDailySchedule();
		}
		#endregion

		#region Properties

		private int _selectedIndexTabItem;
		public int SelectedIndexTabItem
		{
			get { return _selectedIndexTabItem; }
			set
			{
				// No change notification is raised here, and assigning the same index again still
				// reloads that tab.
				_selectedIndexTabItem = value;
				InitializationTab(value);
			}
		}

		public IScheduleDayIntervalsControlVm DayIntervalsControlVm { get; private set; }

		private clSchedule _selectedSchedule;
		public clSchedule SelectedSchedule
		{
			get { return _selectedSchedule; }
			// The private setter also keeps IsSelectedSchedule equal to whether a schedule is set.
			private set
			{
				_selectedSchedule = value;
				IsSelectedSchedule = value != null;
				RaisePropertyChanged(() => SelectedSchedule);
			}
		}

		private bool _isSelectedSchedule;
		public bool IsSelectedSchedule
		{
			get { return _isSelectedSchedule; }
			set
			{
				_isSelectedSchedule = value;
				RaisePropertyChanged(() => IsSelectedSchedule);
			}
		}

		/// <summary>
		/// A day property is set only when its tab is loaded, so a day not viewed since the last
		/// Initialization may still hold the previous schedule's data.
		/// </summary>
		public clDailySchedule MondaySchedule { get; private set; }
		public clDailySchedule TuesdaySchedule { get; private set; }
		public clDailySchedule WednesdaySchedule { get; private set; }
		public clDailySchedule ThursdaySchedule { get; private set; }
		public clDailySchedule FridaySchedule { get; private set; }
		public clDailySchedule SaturdaySchedule { get; private set; }
		public clDailySchedule SundaySchedule { get; private set; }
		public clDailySchedule HolidaySchedule { get; private set; }
		#endregion

		#region CalendarDialogCommand

		private DelegateCommand _calendarDialogCommand;
		public DelegateCommand CalendarDialogCommand
		{
			get { return _calendarDialogCommand ?? (_calendarDialogCommand = new DelegateCommand(CalendarDialogInternal, CanCalendarDialogInternal)); }
		}

		private bool CanCalendarDialogInternal()
		{
			return SelectedSchedule != null;
		}
		private void CalendarDialogInternal()
		{
			// The dialog view model is filled from the current schedule before the event is
			// raised.
			var dialogWindowVm = IoCServiceViewModels.Instance.Get<IHolidaysDialogWindowVm>();
			dialogWindowVm.HolidaysDialogControlVm.Initialization(SelectedSchedule);
			if (OnHolidaysDialogShow != null)
				OnHolidaysDialogShow(this, new HolidaysScheduleEventArgs(dialogWindowVm));
			// Cancel leaves the holiday dates as they were; any other result applies the picked
			// dates.
			if (dialogWindowVm.HolidaysDialogControlVm.DialogResult == DialogResultForm.Cancel)
				return;

			// The first loop runs over a ToList copy because it may remove items from HolidayDates
			// while iterating.
			var dates = dialogWindowVm.HolidaysDialogControlVm.Dates;

			//удаляем из расписания даты которых нет в списке dates
			foreach(var holidayDate in SelectedSchedule.HolidayDates.ToList().Where(hd=>!hd.IsDeleted))
			{
				// FirstOrDefault on DateTime returns DateTime.MinValue when nothing matches, and
				// that value is how a date missing from the picked list is detected.
				var date = dates.FirstOrDefault(d => d.Date == holidayDate.Date);
				if (date == DateTime.MinValue)
				{
					// A record created in this session is removed outright. An existing record is
					// only marked deleted and stays in the collection, which is why both loops
					// skip IsDeleted entries.
					if (holidayDate.IsCreated)
					{
						SelectedSchedule.HolidayDates.Remove(holidayDate);
					}
					else
					{
						holidayDate.SetDeleted();
					}
				}
			}

			//добавляем в расписание новые даты
			foreach(var date in dates)
			{
				// If the only entry for a date is marked deleted, a new record is added next to
				// it.
				var holidayDay = SelectedSchedule.HolidayDates.FirstOrDefault(hd=>!hd.IsDeleted && hd.Date == date);
				if(holidayDay == null)
				{
					var newHolidayDate = clHolidayDate.Add(date);
					// The schedule's Guid links the new record to its schedule.
					newHolidayDate.ScheduleGuid = SelectedSchedule.Guid;
					SelectedSchedule.HolidayDates.Add(newHolidayDate);
				}
			}
		}
		#endregion

		public void Initialization(clSchedule schedule)
		{
			// The schedule must be set before the tab reload, because InitializationTab reads
			// SelectedSchedule.
			SelectedSchedule = schedule;
			InitializationTab(SelectedIndexTabItem);
		}

		/// <summary>
		/// Raised synchronously, so the dialog must be finished by the time the handlers return.
		/// </summary>
		public event EventHandler<HolidaysScheduleEventArgs> OnHolidaysDialogShow;
		public event EventHandler<ScheduleDayChangedEventArgs> OnScheduleDayChanged;
	}
}
