using System;

namespace GARVOLIX.PluginCore.Results.Alarm.Enum {
    /// <summary>
    /// Serializable so alarm results can be passed across domain boundaries. The other names of 1
    /// and 2 are the plug-ins' words for the same two sources.
    /// </summary>
    [Serializable]
    public enum AlarmType
    {
        SourceInputNumber = 1,
        Input = SourceInputNumber,
        InputCondition = SourceInputNumber,
        SourceDetection = 2,
        SourceDetect = SourceDetection,
        Detection = SourceDetection,
        Motion = SourceDetection,

        /// <summary>
        /// Video loss on a channel: a source of its own, which no alarm rule listens for.
        /// </summary>
        Video = 3
    }
}
