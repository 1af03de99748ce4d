/*
 * Frame receiver that an IStreamObservable feeds; its Guid Id tells observers apart.
 */
using System;

namespace GARVOLIX.PluginCore.Info.Streams.Observers
{
    public interface IStreamObserver
    {
        Guid Id { get; }
        void ReceiveNewFrame(byte[] buffer);
    }
}
