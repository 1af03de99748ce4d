/*
 * Alarm kinds numbered 0 to 14 with no gaps, stored as uint. The names at the end are aliases:
 * AlarmInput equals SensorAlarm (0) and MotionDetect equals MotionDetection (3).
 */
namespace GARVOLIX.SdkWrapper.Hik
{
    /// <summary>
    /// 海康威视报警类型
    /// </summary>
    public enum HikAlarmTypes : uint
    {
        SensorAlarm = 0,
        HardDiskFull = 1,
        VideoLost = 2,
        MotionDetection = 3,
        HardDiskUnformatted = 4,
        HardDiskError = 5,
        TamperingDetection = 6,
        UnmatchedVideoOutputStandard = 7,
        IllegalOperation = 8,
        VideoException = 9,
        RecordException = 10,
        VcaSceneChange = 11,
        ArrayException = 12,
        ResolutionMismatch = 13,
        AllocDecodeResourceFail = 14,

        // Names the callers in other parts use for the members above.
        COMM_ALARM_INPUT = SensorAlarm,
        AlarmInput = SensorAlarm,
        /// <summary>
        /// Aliases add no new values, so casting 15 or higher gives a value with no named member.
        /// </summary>
        COMM_VIDEO_MOTION = MotionDetection,
        MotionDetect = MotionDetection
    }
}
