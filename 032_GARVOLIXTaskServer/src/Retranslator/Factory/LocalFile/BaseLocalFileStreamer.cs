/*
 * Base for streamers that retranslate a recorded archive file. It stores the file, the start
 * position, the retranslator id and the retranslator IP taken from the current server's config.
 * Starting, speed changes and cleanup are left to subclasses, and Dispose only forwards to
 * DisposeInternal.
 */
using System;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;

namespace GARVOLIX.TaskServer.Retranslator.Factory.LocalFile
{
    abstract class BaseLocalFileStreamer : IDisposable
    {
        protected readonly MarshalRecordFile _recordFile;
        protected DateTime _position;
        protected RetranslatorId _retranslatorId;
        protected string _translatorIp;

        protected BaseLocalFileStreamer(MarshalRecordFile recordFile, DateTime position, RetranslatorId retranslatorId)
        {
            _recordFile = recordFile;
            _position = position;
            _retranslatorId = retranslatorId;
            // The IP is read once in the constructor, so a later config change does not reach an
            // existing streamer.
            _translatorIp = ServerNodeParameters.Instance.CurrentServer.ConfigRetranslator.IP;
        }

        public abstract bool IsStart { get; }

        public abstract StartRetranslatorResult Start();

        public void Dispose()
        {
            DisposeInternal();
        }

        public abstract void ChangeSpeed(bool isIncrease);

        protected abstract void DisposeInternal();
    }
}
