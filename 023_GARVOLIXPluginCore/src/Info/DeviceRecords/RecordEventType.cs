using System;

namespace GARVOLIX.PluginCore.Info.DeviceRecords {
    /// <summary>
    /// Serializable so values can cross domain boundaries; Another uses 100, keeping it apart from
    /// the numbered kinds. The other names are the plug-ins' words for the same kinds.
    /// </summary>
    [Serializable]
    public enum RecordEventType
    {
        Alarm = 1,
        InputSignal = Alarm,
        VIDEO_SENSOR = Alarm,
        MoveDetection = 2,
        Motion = MoveDetection,
        MotionAlarm = MoveDetection,
        VIDEO_MOTION = MoveDetection,
        Ordinary = 3,
        Frame = Ordinary,
        Schedule = Ordinary,
        TIMING = Ordinary,
        ManualRecord = 4,
        MANUAL = ManualRecord,
        ExternalClient = 5,
        Another = 100,
        Unknown = Another
    }
}
