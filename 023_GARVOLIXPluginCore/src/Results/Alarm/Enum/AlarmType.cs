using System;

namespace GARVOLIX.PluginCore.Results.Alarm.Enum {
    /// <summary>
    /// Serializable so alarm results can be passed across domain boundaries.
    /// </summary>
    [Serializable]
    public enum AlarmType
    {
        SourceInputNumber = 1,
        SourceDetection = 2,
    }
}
