using System;
using System.Collections.Concurrent;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeRecording;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingChannels
{
    /// <summary>
    /// Latest recording state of each channel's recording thread, as its record task last reported
    /// it; RecordingChannelHolder reads the channel states from here.
    /// </summary>
    internal class SatelliteThreadStatusCache
    {
        public static readonly SatelliteThreadStatusCache Instance = new SatelliteThreadStatusCache();

        private readonly ConcurrentDictionary<Guid, StartRecordProgressData> _threads = new ConcurrentDictionary<Guid, StartRecordProgressData>();

        protected SatelliteThreadStatusCache()
        {
        }

        /// <summary>
        /// Stores the state reported for a channel, replacing the previous one.
        /// </summary>
        public void Update(StartRecordProgressData progressData)
        {
            if (progressData == null || progressData.Channel == Guid.Empty)
            {
                return;
            }

            _threads[progressData.Channel] = progressData;
        }

        /// <summary>
        /// The last state reported for the channel, or null when none was reported.
        /// </summary>
        public StartRecordProgressData GetThreadRecording(Guid channelGuid)
        {
            StartRecordProgressData progressData;
            return _threads.TryGetValue(channelGuid, out progressData) ? progressData : null;
        }
    }
}
