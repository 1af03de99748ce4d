/*
 * Carries a raw block of stream data as a pointer and a byte count, plus a type flag. Only the
 * IntPtr is stored, not the bytes; the Hik playback callback sets the flag to 1 for video and 0
 * otherwise.
 */
using System;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Represents an arguments for new frame metadata event.
    /// </summary>
    public sealed class FrameDataEventArgs : EventArgs
    {
        private readonly IntPtr _buffer;
        private readonly uint _bufferSize;
        private readonly uint _dataType;

        /// <summary>
        /// Initializes a new instance of the <see cref="FrameDataEventArgs"/> class.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="bufferSize">Size of buffer.</param>
        /// <param name="dataType">The data type. Zero if it is StreamSystemHeader, one - StreamData.</param>
        public FrameDataEventArgs(IntPtr buffer, uint bufferSize, uint dataType = 0)
        {
            _buffer = buffer;
            _bufferSize = bufferSize;
            // Defaults to 0 when the caller omits the argument.
            _dataType = dataType;
        }

        /// <summary>
        /// Gets the buffer.
        /// </summary>
        /// <value>The buffer.</value>
        public IntPtr Buffer
        {
            get { return _buffer; }
        }

        /// <summary>
        /// Gets the size of buffer.
        /// </summary>
        /// <value>The size of buffer.</value>
        public uint BufferSize
        {
            get { return _bufferSize; }
        }

        /// <summary>
        /// Gets the data type.
        /// </summary>
        /// <value>The data type.</value>
        public uint DataType
        {
            get { return _dataType; }
        }
    }
}
