/*
 * Carries a raw frame buffer pointer, its byte count and a numeric data type code to event
 * handlers; all three are set once in the constructor and only read afterwards.
 */
using System;

namespace GARVOLIX.MediaSource.MediaSources
{
    public sealed class FrameDataEventArgs : EventArgs
    {
        private readonly IntPtr _buffer;
        private readonly uint _bufferSize;
        private readonly uint _dataType;

        /// <summary>
        /// Callers that omit dataType get 0.
        /// </summary>
        public FrameDataEventArgs(IntPtr buffer, uint bufferSize, uint dataType = 0)
        {
            _buffer = buffer;
            _bufferSize = bufferSize;
            _dataType = dataType;
        }

        /// <summary>
        /// Only the pointer is stored, so no frame bytes are copied here.
        /// </summary>
        public IntPtr Buffer
        {
            get
            {
                return _buffer;
            }
        }

        public uint BufferSize
        {
            get
            {
                return _bufferSize;
            }
        }

        public uint DataType
        {
            get
            {
                return _dataType;
            }
        }
    }
}
