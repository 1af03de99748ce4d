using System;

namespace GARVOLIX.PluginCore.Results.DeviceRecords.Observers
{
    /// <summary>
    /// progress to percent receive online video
    /// </summary>
    public class ProgressReceiveEventArgs : EventArgs
    {
        /// <summary>
        /// set or get progress of receive record
        /// </summary>
        public uint Progress { get; private set; } 

        /// <summary>
        /// new instance of ProgressReceiveEventArgs
        /// </summary>
        /// <param name="progress">progress</param>
        public ProgressReceiveEventArgs(uint progress)
        {
            // uint rules out negative values, but no upper bound is enforced, so values above 100
            // pass through unchanged.
            Progress = progress;
        }
    }
}
