using System;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.Client.Retranslator.Interfaces
{
    /// <summary>
    /// Reads a stream the server relays to this client (online video or an archive file) and hands
    /// it on piece by piece.
    /// </summary>
    public interface IRetranslatorStreamReader : IDisposable
    {
        event EventHandler<StreamerBufferEventArgs> OnReadBuffer;

        void Start();

        void Stop();

        void IncreaseSpeed();

        void DecreaseSpeed();

        bool ChangeStreamType(MarshalStreamTypes streamType, CancellationToken token);
    }
}
