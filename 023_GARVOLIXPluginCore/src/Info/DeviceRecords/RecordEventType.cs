using System;

namespace GARVOLIX.PluginCore.Info.DeviceRecords {
    /// <summary>
    /// Serializable so values can cross domain boundaries; Another uses 100, keeping it apart from
    /// the numbered kinds.
    /// </summary>
    [Serializable]
    public enum RecordEventType
    {
        Alarm = 1,
        MoveDetection = 2,
        Ordinary = 3,
        ManualRecord = 4,
        ExternalClient = 5,
        Another = 100
    }
}
