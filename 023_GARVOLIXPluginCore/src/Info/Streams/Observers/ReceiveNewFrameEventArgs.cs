using System;

namespace GARVOLIX.PluginCore.Info.Streams.Observers
{
    /// <summary>
    /// arguments to event receive new frame
    /// </summary>
    public class ReceiveNewFrameEventArgs : EventArgs
    {
        /// <summary>
        /// buffer stream
        /// </summary>
        public byte[] Buffer { get; private set; }

        /// <summary>
        /// new instance of ReceiveNewFrameEventArgs
        /// </summary>
        /// <param name="buffer">buffer stream</param>
        public ReceiveNewFrameEventArgs(byte[] buffer)
        {
            // Keeps the array reference it is given without copying it, so all handlers share one
            // buffer.
            Buffer = buffer;
        }
    }
}
