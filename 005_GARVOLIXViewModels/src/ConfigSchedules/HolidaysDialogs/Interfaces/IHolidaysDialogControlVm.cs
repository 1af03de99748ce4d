/*
 * Declares the holiday-dialog view model: date collections, add and remove commands, and OK and
 * Cancel commands, with a DialogResult the caller reads. Initialization receives the schedule to
 * work on.
 */
using System;
using System.Collections.ObjectModel;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Schedule;
using GARVOLIX.TaskClient.Tasks;

namespace GARVOLIX.ViewModels.ConfigSchedules.HolidaysDialogs.Interfaces
{
    /// <summary>
    /// Окно работы с праздниками
    /// </summary>
    public interface IHolidaysDialogControlVm
    {
        ObservableCollection<DateTime> SelectedDates { get; set;}

        /// <summary>
        /// Dates has only a getter, so callers change its contents rather than replace it.
        /// </summary>
        ObservableCollection<DateTime> Dates { get;}

        ObservableCollection<DateTime> CalendarSelectedDates { get; set; }

        DialogResultForm DialogResult{ get; }

        DelegateCommand AddCommand {get;}

        DelegateCommand RemoveCommand {get;}

        DelegateCommand OkCommand { get; }

        DelegateCommand CancelCommand { get; }


        void Initialization(clSchedule schedule);
    }
}
