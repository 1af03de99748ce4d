/*
 * Extension methods on long that convert sizes between bytes and binary units, using 1024 per step
 * and returning double.
 */
namespace GARVOLIX.TaskServer.BusinessLogic.Helpers
{
    public static class ConvertHelper
    {
        public static double BytesToKilobytes(this long bytes)
        {
            // Dividing by 1024.0 keeps fractions, so 1536 bytes gives 1.5.
            return bytes / 1024.0;
        }

        public static double BytesToMegabytes(this long bytes)
        {
            return (bytes / 1024.0) / 1024.0;
        }

        public static double KilobytesToBytes(this long kilobytes)
        {
            return kilobytes * 1024.0;
        }

        public static double BytesToGigabytes(this long bytes)
        {
            return ((bytes / 1024.0) / 1024.0) / 1024.0;
        }
    }
}
