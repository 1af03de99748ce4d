/*
 * Wraps flag tests on BpTrackMode so callers can ask whether tracking, logging or either is set.
 * Each method delegates to HasAnyFlag, so a mode with any of the named flags returns true.
 */
namespace GARVOLIX.MarshalObjects.Tasks
{

    /// <summary>
    /// Методы расширения, чтоб не писать ((BpTrackMode & (BpTrackMode.Track | BpTrackMode.Log)) > 0)
    /// </summary>
    public static class BpTrackModeExtensions
    {

        public static bool HasTrackOrLog(this BpTrackMode mode)
        {
            return mode.HasAnyFlag(BpTrackMode.Track, BpTrackMode.Log);
        }

        public static bool HasTrack(this BpTrackMode mode)
        {
            return mode.HasAnyFlag(BpTrackMode.Track);
        }

        public static bool HasLog(this BpTrackMode mode)
        {
            return mode.HasAnyFlag(BpTrackMode.Log);
        }

    }

}
