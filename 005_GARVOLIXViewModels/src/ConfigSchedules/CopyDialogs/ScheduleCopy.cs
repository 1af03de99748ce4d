namespace GARVOLIX.ViewModels.ConfigSchedules.CopyDialogs
{
    /// <summary>
    /// Типы операций
    /// 
    /// </summary>
    public enum ScheduleCopy
    {
        /// <summary>
        /// Сброс выбраного дня
        /// </summary>
        ResetSelectedDailySchedule,

        /// <summary>
        /// Добавление интервала на выбраный день (полный)
        /// </summary>
        AddFullIntervalToSelectedSchedule,

        /// <summary>
        /// Скопировать оперделенный день в остальные
        /// </summary>
        CopySelectedDailyScheduleToAllDays,

        /// <summary>
        /// Скопировать оперделенный дневной интервал в остальные дни и выходные
        /// </summary>
        CopySelectedDailyScheduleToAllDaysAndHolidays,
        
        /// <summary>
        /// Скопировать оперделенный дневной интервал в остальные с понедельника
        /// </summary>
        CopySelectedDailyScheduleFromMonday,

        /// <summary>
        /// Скопировать оперделенный дневной интервал в остальные со вторника
        /// </summary>
        CopySelectedDailyScheduleFromTuesday,

        /// <summary>
        /// Скопировать оперделенный дневной интервал в остальные со среды
        /// </summary>
        CopySelectedDailyScheduleFromWednesday,

        /// <summary>
        /// Скопировать оперделенный дневной интервал в остальные с четверга
        /// </summary>
        CopySelectedDailyScheduleFromThursday,

        /// <summary>
        /// Скопировать оперделенный дневной интервал в остальные с пятницы
        /// </summary>
        CopySelectedDailyScheduleFromFriday,

        /// <summary>
        /// Скопировать оперделенный дневной интервал в остальные с субботы
        /// </summary>
        CopySelectedDailyScheduleFromSaturday,

        /// <summary>
        /// Скопировать оперделенный дневной интервал в остал с воскресенья
        /// </summary>
        CopySelectedDailyScheduleFromSunday,

        /// <summary>
        /// Скопировать оперделенный дневной интервал в остальные в праздники
        /// </summary>
        CopySelectedDailyScheduleFromHoliday
    }
}
