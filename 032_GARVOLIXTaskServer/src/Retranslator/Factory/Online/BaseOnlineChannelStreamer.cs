/*
 * Base for streamers that retranslate a live channel. It keeps the start info, the retranslator
 * id, a TCP flag and the retranslator IP from the current server's config. It declares the
 * operations subclasses must provide: starting, adding and removing clients, checking whether the
 * stream can stop, and changing speed or stream type. Dispose only forwards to DisposeInternal.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Nodes;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;

namespace GARVOLIX.TaskServer.Retranslator.Factory.Online
{
    abstract class BaseOnlineChannelStreamer : IDisposable
    {
        protected MarshalStartNodeOnlineInfo _startOnlineInfo;
        protected RetranslatorId _retranslatorId;
        protected bool _isTcp;
        protected string _translatorIp;

        protected BaseOnlineChannelStreamer(MarshalStartNodeOnlineInfo startOnlineInfo, RetranslatorId retranslatorId, bool isTcp)
        {
            _startOnlineInfo = startOnlineInfo;
            _retranslatorId = retranslatorId;
            _isTcp = isTcp;
            // The IP is read once in the constructor, so later config changes do not reach
            // existing streamers.
            _translatorIp = ServerNodeParameters.Instance.CurrentServer.ConfigRetranslator.IP;
        }

        public abstract bool IsStart { get; }

        public abstract StartRetranslatorResult Start();

        public abstract void AddClient(RetranslatorId retranslatorId);

        public abstract void RemoveClient(RetranslatorId retranslatorId);

        public abstract bool CanStop();

        public abstract void ChangeSpeed(bool isIncrease);

        public abstract void ChangeStream(MarshalStreamTypes streamTypes);

        public void Dispose()
        {
            DisposeInternal();
        }

        protected abstract void DisposeInternal();
    }
}
