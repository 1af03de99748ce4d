using System;
using System.Collections.Concurrent;
using System.Linq;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeRecording;
using GARVOLIX.TaskServer.Core.Tasks;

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
        /// The last state reported for the channel here, else the state of the channel's record task
        /// running on a satellite as the satellite last reported it, or null when there is none.
        /// </summary>
        public StartRecordProgressData GetThreadRecording(Guid channelGuid)
        {
            StartRecordProgressData progressData;
            return _threads.TryGetValue(channelGuid, out progressData) ? progressData
                : SatelliteTaskStatusCache.Instance.GetSatelliteTasks().Where(data => !data.IsCompleted).Select(data => data.Task).OfType<NodeServerStartRecordTask>()
                    .Select(task => task.RecordProgressData).FirstOrDefault(progress => progress != null && progress.Channel == channelGuid);
        }
    }
}
