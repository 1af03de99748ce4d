/*
 * Keeps one bindable interval collection for each day type of a schedule, the seven weekdays plus
 * a holiday, and refills them from the schedule given to Initialization. Initialization stores the
 * schedule and calls Refresh. Refresh sends every MarshalDayType value through SetDailySchedule,
 * which picks that day's collection and copies in the day's intervals that are not marked deleted.
 * Refresh(dayType) does the same for a single day. With no schedule, every collection is emptied,
 * and each refresh ends with a batch of property-change notifications.
 */
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.ConfigSchedules.Interfaces;

namespace GARVOLIX.ViewModels.ConfigSchedules
{
    /// <summary>
    /// Просмотр 7-ми дней расписания
    /// </summary>
    public class ScheduleWatchControlVm : ViewModelBase, IScheduleWatchControlVm
    {
        #region Properties

        /// <summary>
        /// Выбранное расписание
        /// </summary>
        public clSchedule SelectedSchedule { get; private set; }

        /// <summary>
        /// Дневное расписание понедельника
        /// </summary>
        public ObservableCollection<clScheduleInterval> MondayScheduleIntervals { get; private set; }

        /// <summary>
        /// Дневное расписание вторника
        /// </summary>
        public ObservableCollection<clScheduleInterval> TuesdayScheduleIntervals { get; private set; }

        /// <summary>
        /// Дневное расписание среда
        /// </summary>
        public ObservableCollection<clScheduleInterval> WednesdayScheduleIntervals { get; private set; }

        /// <summary>
        /// Дневное расписание четверга
        /// </summary>
        public ObservableCollection<clScheduleInterval> ThursdayScheduleIntervals { get; private set; }

        /// <summary>
        /// Дневное расписание пятницы
        /// </summary>
        public ObservableCollection<clScheduleInterval> FridayScheduleIntervals { get; private set; }

        /// <summary>
        /// Дневное расписание субботы
        /// </summary>
        public ObservableCollection<clScheduleInterval> SaturdayScheduleIntervals { get; private set; }

        /// <summary>
        /// Дневное расписание воскресенья
        /// </summary>
        public ObservableCollection<clScheduleInterval> SundayScheduleIntervals { get; private set; }

        /// <summary>
        /// Дневное расписание праздника
        /// </summary>
        public ObservableCollection<clScheduleInterval> HolidayScheduleIntervals { get; private set; }

        #endregion

        #region constructor
        /// <summary>
        /// The collections are created once here and their setters are private, so later code only
        /// clears and refills these same instances and bindings can keep holding them.
        /// </summary>
        public ScheduleWatchControlVm()
        {
            MondayScheduleIntervals = new ObservableCollection<clScheduleInterval>();
            TuesdayScheduleIntervals = new ObservableCollection<clScheduleInterval>();
            WednesdayScheduleIntervals = new ObservableCollection<clScheduleInterval>();
            ThursdayScheduleIntervals = new ObservableCollection<clScheduleInterval>();
            FridayScheduleIntervals = new ObservableCollection<clScheduleInterval>();
            SaturdayScheduleIntervals = new ObservableCollection<clScheduleInterval>();
            SundayScheduleIntervals = new ObservableCollection<clScheduleInterval>();
            HolidayScheduleIntervals = new ObservableCollection<clScheduleInterval>();
        }
        #endregion

        
        /// <summary>
        /// Инициализация расписания
        /// </summary>
        public void Initialization(clSchedule schedule)
        {
            // The schedule is stored before refreshing because Refresh and SetDailySchedule read
            // SelectedSchedule rather than a parameter; null is accepted and leads to every day
            // being cleared.
            SelectedSchedule = schedule;
            this.Refresh();
        }

        /// <summary>
        /// Обновление одного дня расписания
        /// </summary>
        public void Refresh(MarshalDayType dayType)
        {
            // If SelectedSchedule is null, the lookup inside SetDailySchedule yields null and only
            // this day's collection is cleared.
            SetDailySchedule(dayType);
            // Notifications are raised for every day, even though only one collection was touched.
            this.AllDaysRaisePropertyChanged();
        }

        /// <summary>
        /// Обновление 7-ми дней расписания
        /// </summary>
        public void Refresh()
        {
            // A null schedule takes the else branch, which empties all eight collections instead
            // of looking up each day.
            if (SelectedSchedule != null)
            {
                // GetValues, reached through the enum type, yields every declared MarshalDayType
                // value; a value with no case in the switch of SetDailySchedule is passed over
                // without any change.
                foreach (MarshalDayType dayType in MarshalDayType.GetValues(typeof(MarshalDayType)))
                {
                    SetDailySchedule(dayType);
                }
            }
            else
            {
                // Clearing is wrapped in DispatcherHelper.CheckBeginInvokeOnUI, like every other
                // change to these collections after construction.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    MondayScheduleIntervals.Clear();
                    MondayScheduleIntervals.Clear();
                    TuesdayScheduleIntervals.Clear();
                    WednesdayScheduleIntervals.Clear();
                    ThursdayScheduleIntervals.Clear();
                    FridayScheduleIntervals.Clear();
                    SaturdayScheduleIntervals.Clear();
                    SundayScheduleIntervals.Clear();
                    HolidayScheduleIntervals.Clear();
                });
            }

            // Runs in both branches, right after the collection work has been handed to the
            // dispatcher helper.
            this.AllDaysRaisePropertyChanged();
        }

        private void SetDailySchedule(MarshalDayType dayType)
        {
            // The null-conditional call gives null when no schedule is selected; a null
            // daySchedule from either source makes the chosen collection empty.
            clDailySchedule daySchedule = SelectedSchedule?.GetDailyScheduleByDayOfWeek(dayType);

            // Maps each day type to its own collection; for example, Saturday fills
            // SaturdayScheduleIntervals and Holiday fills HolidayScheduleIntervals.
            switch (dayType)
            {
                case MarshalDayType.Monday:
                    SetDailySchedule(daySchedule, MondayScheduleIntervals);
                    break;
                case MarshalDayType.Tuesday:
                    SetDailySchedule(daySchedule, TuesdayScheduleIntervals);
                    break;
                case MarshalDayType.Wednesday:
                    SetDailySchedule(daySchedule, WednesdayScheduleIntervals);
                    break;
                case MarshalDayType.Thursday:
                    SetDailySchedule(daySchedule, ThursdayScheduleIntervals);
                    break;
                case MarshalDayType.Friday:
                    SetDailySchedule(daySchedule, FridayScheduleIntervals);
                    break;
                case MarshalDayType.Saturday:
                    SetDailySchedule(daySchedule, SaturdayScheduleIntervals);
                    break;
                case MarshalDayType.Sunday:
                    SetDailySchedule(daySchedule, SundayScheduleIntervals);
                    break;
                case MarshalDayType.Holiday:
                    SetDailySchedule(daySchedule, HolidayScheduleIntervals);
                    break;
            }
        }

        /// <summary>
        /// Replaces the contents of destionation with the intervals of source and keeps the same
        /// collection instance.
        /// </summary>
        private void SetDailySchedule(clDailySchedule source, ObservableCollection<clScheduleInterval> destionation)
        {
            // A missing day empties the collection.
            if (source == null)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() => destionation.Clear());
                return;
            }

            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Clear runs in the same delegate as the adds, so each refill starts from an empty
                // list; a day with three intervals, one of them IsDeleted, ends with exactly two
                // entries.
                destionation.Clear();
                // удалённые не показываем
                foreach (clScheduleInterval interval in source.Intervals.Where(inter => !inter.IsDeleted))
                {
                    destionation.Add(interval);
                }

            });
        }

        /// <summary>
        /// Raises one change notification per day type, eight in all, always in the same fixed
        /// order.
        /// </summary>
        private void AllDaysRaisePropertyChanged()
        {
            RaisePropertyChanged("MondaySchedule");
            RaisePropertyChanged("TuesdaySchedule");
            RaisePropertyChanged("WednesdaySchedule");
            RaisePropertyChanged("ThursdaySchedule");
            RaisePropertyChanged("FridaySchedule");
            RaisePropertyChanged("SaturdaySchedule");
            RaisePropertyChanged("SundaySchedule");
            RaisePropertyChanged("HolidaySchedule");
        }
    }
}
