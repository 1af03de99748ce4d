/*
 * Carries the settings one recording thread needs: the channel to record, whether a buffer is
 * used, a streaming proxy port and two TCP choices. It also keeps the folder and the cleaner and
 * event managers, which go to RecordParamsBase. Every value is fixed at construction except the
 * folder, which SetFolder can replace later.
 */
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues.Interfaces;

using MarshalArchiveSettings=GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;

using MarshalDevice=GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingParams
{
    internal class RecordThreadParams:RecordParamsBase
    {
        /// <summary>
        /// Set only in the constructor after the argument check, and exposed read-only through
        /// Channel.
        /// </summary>
        private readonly MarshalDevice.MarshalChannel _channel;
        private readonly bool _isUseBuffer;

        public MarshalDevice.MarshalChannel Channel
        {
            get { return _channel; }
        }

        public bool IsUseBuffer
        {
            get { return _isUseBuffer; }
        }

        /// <summary>
        /// The three values below are given once by the constructor; their setters are private, so
        /// they cannot change afterwards.
        /// </summary>
        public ushort StreamingProxyPort { get; private set; }

        public bool UseTcpBackendRtspStreaming { get; private set; }

        public bool UseTcpForRecording { get; private set; }

        public RecordThreadParams(MarshalArchiveSettings.MarshalRecordFolder folder,
                                  MarshalDevice.MarshalChannel channel,
                                  IArchiveCleanerManager archiveCleanerManager,
                                  IRecordingEventManager queueEventsManager, 
                                  bool isUseBuffer,
                                  ushort streamingProxyPort,
                                  bool useTcpBackendRtspStreaming,
                                  bool useTcpForRecording) : 
            base(folder, archiveCleanerManager, queueEventsManager)
        {
            // The channel is checked here, after the base constructor has already stored the
            // folder and managers, and before any field of this class is assigned.
            ExceptionHelper.ThrowIfArgumentIsNull(channel, "channel is null");
            
            _channel = channel;
            _isUseBuffer = isUseBuffer;
            StreamingProxyPort = streamingProxyPort;
            UseTcpBackendRtspStreaming = useTcpBackendRtspStreaming;
            UseTcpForRecording = useTcpForRecording;
        }


        /// <summary>
        /// Overwrites the folder field kept in the base class.
        /// </summary>
        internal void SetFolder(MarshalArchiveSettings.MarshalRecordFolder mFolder)
        {
            // A null argument is ignored, so the folder already held stays in place.
            if(mFolder==null)
                return;
            _folder = mFolder;
        }
    }
}
