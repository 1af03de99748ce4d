/*
 * Numbers Sunday through Saturday from 0 to 6, the same values as System.DayOfWeek, and adds
 * Holiday as 7.
 */
namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Enums
{
    /// <summary>
    /// Типы дней
    /// </summary>
    public enum DayType
    {
        Sunday = 0,
        Monday = 1,
        Tuesday = 2,
        Wednesday = 3,
        Thursday = 4,
        Friday = 5,
        Saturday = 6,
        Holiday = 7,
    }
}
