/*
 * Tests the schedule editor's holiday dialog, ScheduleCopyHelper and the schedule view on
 * schedules built in memory. In the holiday dialog, only non-deleted dates are listed, added dates
 * come out sorted and once each, and removing the selected dates disables removal. For copying, a
 * copy to all days skips the Holiday day unless the AndHolidays variant is used, and the source
 * day keeps its own interval objects. A copy from another day replaces the edited day's intervals
 * with newly created ones and leaves out deleted intervals. Reinitialising the schedule view with
 * another schedule must clear the days the new schedule lacks.
 */
using System;
using System.Linq;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.ConfigSchedules;
using GARVOLIX.ViewModels.ConfigSchedules.CopyDialogs;
using GARVOLIX.ViewModels.ConfigSchedules.Helpers;
using GARVOLIX.ViewModels.ConfigSchedules.HolidaysDialogs;
using Xunit;

namespace GARVOLIX.Tests.ViewModelsConfigs
{
    /// <summary>
    /// The schedule editor's dialogs: the holiday calendar and the copy of a day to other days.
    /// </summary>
    public class ScheduleDialogsTests
    {
        [Fact]
        public void HolidayCalendarListsTheLiveHolidaysAddsEachChosenDateOnceInOrderAndRemovesTheSelected()
        {
            var may9 = new DateTime(2026, 5, 9);
            var mar8 = new DateTime(2026, 3, 8);
            var jan7 = new DateTime(2026, 1, 7);
            var schedule = new clSchedule();
            schedule.HolidayDates.Add(clHolidayDate.Add(may9));
            // A holiday marked deleted, which Initialization must leave out of Dates.
            var deleted = clHolidayDate.Add(new DateTime(2026, 1, 1));
            deleted.SetDeleted();
            schedule.HolidayDates.Add(deleted);

            var vm = new HolidaysDialogControlVm();
            vm.Initialization(schedule);
            Assert.Equal(new[] { may9 }, vm.Dates);

            // The selection is cleared first. may9, already listed, is then chosen again, and the
            // three dates are added out of order, to check both the de-duplication and the
            // sorting.
            vm.CalendarSelectedDates.Clear();
            vm.CalendarSelectedDates.Add(may9);
            vm.CalendarSelectedDates.Add(mar8);
            vm.CalendarSelectedDates.Add(jan7);
            vm.AddCommand.Execute(null);
            // Dates come out ascending, with may9 only once, even though it was chosen again and
            // the dates were added out of order.
            Assert.Equal(new[] { jan7, mar8, may9 }, vm.Dates);

            vm.SelectedDates.Add(mar8);
            vm.RemoveCommand.Execute(null);
            Assert.Equal(new[] { jan7, may9 }, vm.Dates);
            // After the removal nothing stays selected, so the remove command is disabled.
            Assert.False(vm.RemoveCommand.CanExecute(null));

            vm.OkCommand.Execute(null);
            Assert.Equal(DialogResultForm.Ok, vm.DialogResult);
        }

        [Fact]
        public void ADayCopiedToAllDaysReachesTheHolidayOnlyWhenAskedAndACopyFromADayReplacesTheEditedDay()
        {
            var schedule = new clSchedule();
            // One daily schedule is added for every MarshalDayType value, Holiday included, so
            // GetDailyScheduleByDayOfWeek finds each day.
            foreach (MarshalDayType day in Enum.GetValues(typeof(MarshalDayType)))
            {
                schedule.DailySchedules.Add(new clDailySchedule { Guid = Guid.NewGuid(), DayType = (int)day });
            }
            var monday = schedule.GetDailyScheduleByDayOfWeek(MarshalDayType.Monday);
            var morning = monday.Add();
            morning.StartTime = TimeSpan.FromHours(8);
            morning.StopTime = TimeSpan.FromHours(12);

            new ScheduleCopyHelper(schedule, monday).Execute(ScheduleCopy.CopySelectedDailyScheduleToAllDays);
            Assert.Equal(TimeSpan.FromHours(8), schedule.GetDailyScheduleByDayOfWeek(MarshalDayType.Sunday).Intervals.Single().StartTime);
            // A plain copy to all days reaches Sunday but leaves the Holiday day empty.
            Assert.Empty(schedule.GetDailyScheduleByDayOfWeek(MarshalDayType.Holiday).Intervals);
            // The source day still holds the very same interval object; the copy did not rebuild
            // Monday.
            Assert.Same(morning, monday.Intervals.Single());

            new ScheduleCopyHelper(schedule, monday).Execute(ScheduleCopy.CopySelectedDailyScheduleToAllDaysAndHolidays);
            // The AndHolidays variant gives the Holiday day Monday's interval, with its stop time
            // of 12 hours.
            Assert.Equal(TimeSpan.FromHours(12), schedule.GetDailyScheduleByDayOfWeek(MarshalDayType.Holiday).Intervals.Single().StopTime);

            // Friday's deleted interval isn't copied; the edited day loses what it had.
            var friday = schedule.GetDailyScheduleByDayOfWeek(MarshalDayType.Friday);
            // Friday's copy of Monday's interval is moved to start at 9 hours, so its copy back to
            // Monday can be recognised.
            friday.Intervals.Single().StartTime = TimeSpan.FromHours(9);
            var removed = friday.Add();
            removed.SetDeleted();
            new ScheduleCopyHelper(schedule, monday).Execute(ScheduleCopy.CopySelectedDailyScheduleFromFriday);
            var copied = monday.Intervals.Single();
            Assert.Equal(TimeSpan.FromHours(9), copied.StartTime);
            // The copied interval is new: it is marked created and points at Monday's Guid rather
            // than Friday's.
            Assert.True(copied.IsCreated);
            Assert.Equal(monday.Guid, copied.DailyScheduleGuid);
        }

        /// <summary>
        /// The schedule view shows the shown schedule's days only: a day the next schedule lacks is emptied.
        /// </summary>
        [Fact]
        public void ADayTheNextScheduleLacksIsShownEmpty()
        {
            var first = new clSchedule();
            var monday = new clDailySchedule { Guid = Guid.NewGuid(), DayType = (int)MarshalDayType.Monday };
            monday.Add();
            first.DailySchedules.Add(monday);
            var vm = new ScheduleWatchControlVm();
            vm.Initialization(first);
            Assert.Single(vm.MondayScheduleIntervals);

            // Reinitialising with a schedule that has no Monday must empty Monday's list instead
            // of keeping the previous intervals.
            vm.Initialization(new clSchedule());

            Assert.Empty(vm.MondayScheduleIntervals);
        }
    }
}
