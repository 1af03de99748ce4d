/*
 * Supports the holiday calendar dialog. The control view model keeps the project's holiday dates
 * in Dates, the rows picked in the table in SelectedDates and the days picked in the calendar in
 * CalendarSelectedDates. Initialization fills Dates and the calendar selection from a schedule's
 * non-deleted holiday dates. AddCommand merges calendar picks into Dates and RemoveCommand drops
 * table picks, each enabled only while its source collection is non-empty. The window view model
 * wraps the control view model with a fixed title, and the event args class carries a window view
 * model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Schedule;
using GARVOLIX.ViewModels.ConfigSchedules.HolidaysDialogs.Interfaces;
using GARVOLIX.ViewModels.VmBase;

namespace GARVOLIX.ViewModels.ConfigSchedules.HolidaysDialogs
{
	public class HolidaysScheduleEventArgs : EventArgs
	{
		private IHolidaysDialogWindowVm _windowVm;

		public IHolidaysDialogWindowVm WindowVm { get => _windowVm; private set => _windowVm = value; }

		public HolidaysScheduleEventArgs(IHolidaysDialogWindowVm windowVm)
		{
			WindowVm = windowVm;
		}
	}
	/// <summary>
	///     Модель представления (ViewModel) контрола, с настройками расписания и выходных дней
	/// </summary>
	public class HolidaysDialogControlVm : DialogViewModelBase, IHolidaysDialogControlVm
	{
		//Все праздничные/выходные дни проекта
		private ObservableCollection<DateTime> _dates = new ObservableCollection<DateTime>();

		//Выбранные в таблице даты
		private ObservableCollection<DateTime> _selectedDates = new ObservableCollection<DateTime>();

		//Выбранные в календаре даты
		private ObservableCollection<DateTime> _calendarSelectedDates = new ObservableCollection<DateTime>();

		private DelegateCommand _addCommand;
		private DelegateCommand _removeCommand;
		private DelegateCommand _oKCommand;
		private DelegateCommand _cancelCommand;

		public ObservableCollection<DateTime> Dates
		{
			get
			{
				return _dates;
			}
			set
			{
				_dates = value;
			}
		}

		public ObservableCollection<DateTime> SelectedDates
		{
			get
			{
				return _selectedDates;
			}
			set
			{
				_selectedDates = value;
			}
		}

		public ObservableCollection<DateTime> CalendarSelectedDates
		{
			get
			{
				return _calendarSelectedDates;
			}
			set
			{
				_calendarSelectedDates = value;
			}
		}

		public DelegateCommand AddCommand
		{
			get { return _addCommand ?? (_addCommand = new DelegateCommand(AddInternal, CanAddInternal, true)); }
		}

		public DelegateCommand RemoveCommand
		{
			get { return _removeCommand ?? (_removeCommand = new DelegateCommand(RemoveInternal, CanRemoveInternal, true)); }
		}

		public DelegateCommand OkCommand
		{
			get { return _oKCommand ?? (_oKCommand = new DelegateCommand(OkInternal, true)); }
		}

		public DelegateCommand CancelCommand
		{
			get { return _cancelCommand ?? (_cancelCommand = new DelegateCommand(CancelInternal, true)); }
		}

		private bool CanAddInternal()
		{
			return CalendarSelectedDates.Count > 0;
		}

		private void AddInternal()
		{
			// Dates already present are skipped, so picking an existing holiday again adds
			// nothing. After each new date the list is copied out, sorted and written back,
			// because ObservableCollection has no in-place sort; e.g. Dates {10 May} plus a pick
			// of 1 May ends as {1 May, 10 May}.
			foreach (var calendarDate in CalendarSelectedDates)
			{
				//Добавляется только уникальная дата
				if (!_dates.Contains(calendarDate))
				{
					_dates.Add(calendarDate);

					//сортировка
					var datesList = _dates.ToList();
					datesList.Sort();
					_dates.Clear();
					foreach (var dateItem in datesList)
					{
						_dates.Add(dateItem);
					}
				}
			}
		}

		private bool CanRemoveInternal()
		{
			return SelectedDates.Count > 0;
		}

		private void RemoveInternal()
		{
			// Iterates a snapshot of SelectedDates, so the loop is not broken if removing from
			// Dates changes the selection while it runs; the selection is then cleared.
			foreach (var selectedDate in SelectedDates.ToList())
			{
				_dates.Remove(selectedDate);
			}
			SelectedDates.Clear();
		}

		private void OkInternal()
		{
			RaiseCloseWindow(true);
		}

		private void CancelInternal()
		{
			RaiseCloseWindow(false);
		}

		public void Initialization(clSchedule schedule)
		{
			// With no schedule or no holiday list, the dialog opens with empty collections.
			if (schedule == null || schedule.HolidayDates == null)
				return;

			var holidaysDates = schedule.HolidayDates
										.Where(hd => !hd.IsDeleted)
										.Select(hd => hd.Date);
			// Each date goes into both collections, so the calendar shows the stored holidays as
			// selected. Dates keeps the source order here, since only AddInternal sorts.
			foreach (var holiday in holidaysDates)
			{
				Dates.Add(holiday);
				CalendarSelectedDates.Add(holiday);
			}
		}
	}

	public class HolidaysDialogWindowVm : IHolidaysDialogWindowVm
	{
		private IHolidaysDialogControlVm _holidaysDialogControlVm;

		public HolidaysDialogWindowVm(IHolidaysDialogControlVm holidaysDialogControlVm)
		{
			HolidaysDialogControlVm = holidaysDialogControlVm;
		}

		public string Title
		{
			get
			{
				return Resources.HolidaysDialogWindowVm_CalendarHolidays;
			}
		}

		public IHolidaysDialogControlVm HolidaysDialogControlVm { get => _holidaysDialogControlVm; private set => _holidaysDialogControlVm = value; }
	}
}
