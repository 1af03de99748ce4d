/*
 * Carries one download progress value for the DownloadProgressUpdated event; the Hik record passes
 * only values from 0 to 99 and reports completion through a separate event.
 */
using System;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Represents an arguments of <see cref="DeviceRecordBase.DownloadProgressUpdated"/> event.
    /// </summary>
    public class DownloadProgressUpdatedEventArgs : EventArgs
    {
        private readonly uint _progress;

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadProgressUpdatedEventArgs"/> class.
        /// </summary>
        /// <param name="progress">Progress value.</param>
        public DownloadProgressUpdatedEventArgs(uint progress)
        {
            _progress = progress;
        }

        /// <summary>
        /// Progress.
        /// </summary>
        public uint Progress
        {
            get { return _progress; }
        }
    }
}
