using GARVOLIX.Synchronization.Enums;
using System;

namespace GARVOLIX.Synchronization.SyncEventArgs
{
    /// <summary>
    /// Information about the state of the execution of synchronization
    /// </summary>
    public class SyncOrchestratorStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Stage synchronization engine
        /// </summary>
        public SyncStagedProgress SyncStagedProgress { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncOrchestratorStateChangedEventArgs"/> class.
        /// </summary>
        /// <param name="syncStagedProgress">Current stage of synchronization.</param>
        public SyncOrchestratorStateChangedEventArgs(SyncStagedProgress syncStagedProgress)
        {
            // The stage is set once and exposed read-only, so every StateChanged handler sees the
            // same value for one raise.
            SyncStagedProgress = syncStagedProgress;
        }
    }
}
