/*
 * Adapts a byte-array callback into a stream observer with its own random Id; each frame handed to
 * ReceiveNewFrame goes straight to that callback.
 */
using System;
using GARVOLIX.PluginCore.Info.Streams.Observers;

// ReSharper disable once CheckNamespace

namespace GARVOLIX.PluginCore.Info.Streams.Observers
{
    [Serializable]
    public class StreamObserver : IStreamObserver
    {
        readonly Action<byte[]> _action;
        
        public StreamObserver(Action<byte[]> action)
        {
            _action = action;
            // Each instance gets a new Guid, so two observers wrapping the same delegate still
            // have distinct Ids.
            Id = Guid.NewGuid();
        }

        public Guid Id { get; private set; }
        
        public void ReceiveNewFrame(byte[] buffer)
        {
            // The callback runs synchronously on the caller's thread.
            _action(buffer);
        }
    }
}
