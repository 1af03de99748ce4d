using System;

namespace GARVOLIX.Client.Retranslator.Interfaces
{
    /// <summary>
    /// One piece of a relayed stream as it came from the server.
    /// </summary>
    public class StreamerBufferEventArgs : EventArgs
    {
        public byte[] Buffer { get; private set; }

        public StreamerBufferEventArgs(byte[] buffer)
        {
            Buffer = buffer;
        }
    }
}
