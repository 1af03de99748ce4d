/*
 * Applies one copy operation, chosen by a ScheduleCopy value, between a schedule's daily
 * schedules. The helper is built around a schedule and one of its daily schedules. Execute
 * dispatches the mode to a private method that edits that daily schedule in place, copies it into
 * the schedule's day entries, or copies one day entry into it. Every lookup of a day goes through
 * GetDailyScheduleByDayOfWeek, and every copy goes through CopyDailyScheduleFields on the
 * receiving daily schedule.
 */
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Schedule;
using GARVOLIX.ViewModels.ConfigSchedules.CopyDialogs;

namespace GARVOLIX.ViewModels.ConfigSchedules.Helpers
{
    /// <summary>
    /// Holds no state besides the two references passed in, so one instance can run several modes
    /// in a row on the same pair.
    /// </summary>
    public class ScheduleCopyHelper
    {
        private readonly clSchedule _selectedSchedule;
        private readonly clDailySchedule _selectedDailySchedule;

        public ScheduleCopyHelper(clSchedule selectedSchedule, clDailySchedule selectedDailySchedule)
        {
            _selectedSchedule = selectedSchedule;
            _selectedDailySchedule = selectedDailySchedule;
        }

        public void Execute(ScheduleCopy mode)
        {
            // Each From-weekday mode maps to the matching MarshalDayType; the holiday source has
            // its own method. A mode not listed here does nothing.
            switch (mode)
            {
                case ScheduleCopy.AddFullIntervalToSelectedSchedule:
                    AddFullintervalToSelectedSchedule();
                    break;

                case ScheduleCopy.CopySelectedDailyScheduleFromFriday:
                    CopySelectedDailyScheduleFromDay(MarshalDayType.Friday);
                    break;

                case ScheduleCopy.CopySelectedDailyScheduleFromMonday:
                    CopySelectedDailyScheduleFromDay(MarshalDayType.Monday);
                    break;

                case ScheduleCopy.CopySelectedDailyScheduleFromSaturday:
                    CopySelectedDailyScheduleFromDay(MarshalDayType.Saturday);
                    break;

                case ScheduleCopy.CopySelectedDailyScheduleFromSunday:
                    CopySelectedDailyScheduleFromDay(MarshalDayType.Sunday);
                    break;

                case ScheduleCopy.CopySelectedDailyScheduleFromThursday:
                    CopySelectedDailyScheduleFromDay(MarshalDayType.Thursday);
                    break;

                case ScheduleCopy.CopySelectedDailyScheduleFromTuesday:
                    CopySelectedDailyScheduleFromDay(MarshalDayType.Tuesday);
                    break;

                case ScheduleCopy.CopySelectedDailyScheduleFromWednesday:
                    CopySelectedDailyScheduleFromDay(MarshalDayType.Wednesday);
                    break;

                case ScheduleCopy.CopySelectedDailyScheduleToAllDays:
                    CopySelectedDailyScheduleToAllDays();
                    break;

                case ScheduleCopy.CopySelectedDailyScheduleToAllDaysAndHolidays:
                    CopySelectedDailyScheduleToAllDaysAndHolidays();
                    break;

                case ScheduleCopy.ResetSelectedDailySchedule:
                    ResetSelectedDailySchedule();
                    break;

                case ScheduleCopy.CopySelectedDailyScheduleFromHoliday:
                    CopySelectedDailyScheduleFromHoliday();
                    break;
            }
        }

        private void CopySelectedDailyScheduleToAllDaysAndHolidays()
        {
            if (_selectedDailySchedule == null)
                return;

            CopyDailyScheduleToAllDays(true);
        }

        private void AddFullintervalToSelectedSchedule()
        {
            if (_selectedDailySchedule == null)
                return;

			// RemoveAll runs first, so afterwards the daily schedule holds only what Add()
			// creates, not the old intervals plus a new one.
			_selectedDailySchedule.RemoveAll();
            _selectedDailySchedule.Add();
        }

        private void CopySelectedDailyScheduleToAllDays()
        {
            if (_selectedDailySchedule == null)
                return;

            CopyDailyScheduleToAllDays(false);
        }

        private void ResetSelectedDailySchedule()
        {
            if (_selectedDailySchedule == null)
                return;

            _selectedDailySchedule.RemoveAll();
        }

        /// <summary>
        /// Copies the selected daily schedule into each weekday from Monday to Sunday, seven calls.
        /// It adds the holiday entry as an eighth only when copyHoliday is true:
        /// CopySelectedDailyScheduleToAllDays passes false and the AndHolidays mode passes true.
        /// </summary>
        private void CopyDailyScheduleToAllDays(bool copyHoliday)
        {
            CopySelectedDailyScheduleToDay(MarshalDayType.Monday);
            CopySelectedDailyScheduleToDay(MarshalDayType.Tuesday);
            CopySelectedDailyScheduleToDay(MarshalDayType.Wednesday);
            CopySelectedDailyScheduleToDay(MarshalDayType.Thursday);
            CopySelectedDailyScheduleToDay(MarshalDayType.Friday);
            CopySelectedDailyScheduleToDay(MarshalDayType.Saturday);
            CopySelectedDailyScheduleToDay(MarshalDayType.Sunday);
            if (copyHoliday)
            {
                CopySelectedDailyScheduleToDay(MarshalDayType.Holiday);
            }
        }

        private void CopySelectedDailyScheduleToDay(MarshalDayType dayType)
        {
			clDailySchedule currentDailySchedule = _selectedSchedule.GetDailyScheduleByDayOfWeek(dayType);
			// The day entry is the receiver and the selected daily schedule the argument, the
			// reverse of CopySelectedDailyScheduleFromDay below.
			currentDailySchedule.CopyDailyScheduleFields(_selectedDailySchedule);
        }

        private void CopySelectedDailyScheduleFromDay(MarshalDayType dayType)
        {
            // Here the selected daily schedule receives the fields of the named day's entry, so
            // only the selected one changes.
            _selectedDailySchedule.CopyDailyScheduleFields(_selectedSchedule.GetDailyScheduleByDayOfWeek(dayType));
        }

        private void CopySelectedDailyScheduleFromHoliday()
        {
            _selectedDailySchedule.CopyDailyScheduleFields(_selectedSchedule.GetDailyScheduleByDayOfWeek(MarshalDayType.Holiday));
        }
    }
}
