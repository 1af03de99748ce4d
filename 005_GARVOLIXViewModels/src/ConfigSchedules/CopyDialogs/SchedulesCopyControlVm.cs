/*
 * Backs a dialog that picks how to copy schedules into or out of one daily schedule.
 * Initialization stores the daily schedule being edited and turns the given day into
 * HideScheduleCopyMode, the copy-from mode for that same day. The view sets ScheduleCopyMode.
 * OkCommand is enabled only while a daily schedule is set and the chosen mode is not
 * ResetSelectedDailySchedule. Both commands write Result and then close the window.
 */
using System.Windows;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.ConfigSchedules.CopyDialogs.Interfaces;
using GARVOLIX.ViewModels.VmBase;

namespace GARVOLIX.ViewModels.ConfigSchedules.CopyDialogs
{
	/// <summary>
	///     Модель представления (ViewModel) контрола для выбора списка суточных расписаний для копирования
	/// </summary>
	public class SchedulesCopyControlVm : DialogViewModelBase, ISchedulesCopyControlVm
	{
		private ScheduleCopy _hideScheduleCopyMode;
		private DelegateCommand _okCommand;
		private DelegateCommand _cancelCommand;
		private clDailySchedule _selectedDailySchedule;
		private ScheduleCopy _scheduleCopyMode;
		private DialogResultForm _result;

		private clDailySchedule SelectedDailySchedule { get => _selectedDailySchedule; set => _selectedDailySchedule = value; }

		public SchedulesCopyControlVm()
		{
			// Cancel is the default, so closing the window without either command, or before
			// Initialization, reads as a cancelled dialog.
			Result = DialogResultForm.Cancel;
		}

		private bool CanOkInternal()
		{
			// Example: with a schedule set and ResetSelectedDailySchedule chosen, this returns
			// false; with a null schedule it is false for every mode.
			return (SelectedDailySchedule != null) && (ScheduleCopyMode != ScheduleCopy.ResetSelectedDailySchedule);
		}

		private void OkInternal()
		{
			Result = DialogResultForm.Ok;
			RaiseCloseWindow(true);
		}

		private void CancelInternal()
		{
			Result = DialogResultForm.Cancel;
			RaiseCloseWindow(false);
		}

		public ScheduleCopy ScheduleCopyMode { get => _scheduleCopyMode; set => _scheduleCopyMode = value; }

		public ScheduleCopy HideScheduleCopyMode
		{
			get
			{
				return _hideScheduleCopyMode;
			}
			set
			{
				_hideScheduleCopyMode = value;
				RaisePropertyChanged("HideScheduleCopyMode");
			}
		}

		public DialogResultForm Result { get => _result; private set => _result = value; }

		public DelegateCommand OkCommand
		{
			get { return _okCommand ?? (_okCommand = new DelegateCommand(OkInternal, CanOkInternal, true)); }
		}

		public DelegateCommand CancelCommand
		{
			get { return _cancelCommand ?? (_cancelCommand = new DelegateCommand(CancelInternal, true)); }
		}

		public void Initialization(clDailySchedule dailySchedule, MarshalDayType dayOfWeek)
		{
			SelectedDailySchedule = dailySchedule;

			// Each day maps to the mode that copies from that same day; for any other day value
			// HideScheduleCopyMode keeps its previous value.
			switch (dayOfWeek)
			{
				case MarshalDayType.Monday:
					HideScheduleCopyMode = ScheduleCopy.CopySelectedDailyScheduleFromMonday;
					break;

				case MarshalDayType.Tuesday:
					HideScheduleCopyMode = ScheduleCopy.CopySelectedDailyScheduleFromTuesday;
					break;

				case MarshalDayType.Wednesday:
					HideScheduleCopyMode = ScheduleCopy.CopySelectedDailyScheduleFromWednesday;
					break;

				case MarshalDayType.Thursday:
					HideScheduleCopyMode = ScheduleCopy.CopySelectedDailyScheduleFromThursday;
					break;

				case MarshalDayType.Friday:
					HideScheduleCopyMode = ScheduleCopy.CopySelectedDailyScheduleFromFriday;
					break;

				case MarshalDayType.Saturday:
					HideScheduleCopyMode = ScheduleCopy.CopySelectedDailyScheduleFromSaturday;
					break;

				case MarshalDayType.Sunday:
					HideScheduleCopyMode = ScheduleCopy.CopySelectedDailyScheduleFromSunday;
					break;

				case MarshalDayType.Holiday:
					HideScheduleCopyMode = ScheduleCopy.CopySelectedDailyScheduleFromHoliday;
					break;
			}
		}
	}
}
