using System;


namespace GARVOLIX.TaskServer.BusinessLogic.Helpers
{
    public static class AlgorithmHelper
    {
        /// <summary>
        /// проверка пересечений, если обвести пальцем числовую прямую и не отрывая, то это пересечение
        /// Проверяет, что минимальный правый конец интервалов не меньше максимального левого конца.
        /// Если условие верно, то это пересечение
        /// </summary>
        public static bool IsIntersection(long line1X1, long line1X2, long line2X1, long line2X2)
        {
            // Endpoints may be given in either order. Touching ends count as an overlap: [1,3] and
            // [3,5] gives min(3,5)=3 >= max(1,3)=3, so the result is true.
            return Math.Min(Math.Max(line1X1, line1X2), Math.Max(line2X1, line2X2)) >=
                Math.Max(Math.Min(line1X1, line1X2), Math.Min(line2X1, line2X2));
        }
    }
}
