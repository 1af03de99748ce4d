/*
 * Serves a recorded file through a shared RTSP streaming server. Start asks that server to stream
 * the file's path and returns the resulting URI together with the retranslator IP. Any exception
 * is caught and returned as a result carrying its message, not rethrown.
 */
using System;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using Streaming;

namespace GARVOLIX.TaskServer.Retranslator.Factory.LocalFile
{
    class LocalFileStreamerByRtsp : BaseLocalFileStreamer
    {
        private readonly RtspStreamingServer _streamer;

        public LocalFileStreamerByRtsp(MarshalRecordFile recordFile, DateTime position, RetranslatorId retranslatorId)
            : base(recordFile, position, retranslatorId)
        {
            // The server comes from a shared instance, and DisposeInternal releases nothing, so
            // the server outlives this object.
            _streamer = RtspStreamingServerSinglenton.GetInstance(false);
        }

        public override bool IsStart
        {
            // Reports started at all times, whether or not Start has run or succeeded.
            get { return true; }
        }

        public override StartRetranslatorResult Start()
        {
            try
            {
                Uri uri = _streamer.StartStreamingFile(_recordFile.FilePath);

                // The init bytes and endpoint are null; this result carries only a URI.
                return new StartRetranslatorResult(null, null, _translatorIp, uri.ToString(), true);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                return new StartRetranslatorResult(ex.Message, true);
            }
            catch (ArgumentException ex)
            {
                return new StartRetranslatorResult(Resource.LocalFileStreamerByRtsp_ErrorStartingBroadcast + ex.Message, true);
            }
            catch(StartStreamingException ex)
            {
                return new StartRetranslatorResult(Resource.LocalFileStreamerByRtsp_ErrorStartingBroadcast + ex.Message, true);
            }
            catch(Exception ex)
            {
                // Catches anything the specific handlers above do not, and returns its message
                // without the prefix.
                return new StartRetranslatorResult(ex.Message, true);
            }
        }

        /// <summary>
        /// Playback speed cannot be changed through this streamer; the call has no effect.
        /// </summary>
        public override void ChangeSpeed(bool isIncrease)
        {
        }

        protected override void DisposeInternal()
        {
        }
    }
}
