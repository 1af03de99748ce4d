/*
 * Event data for one frame, holding either an unmanaged pointer with its byte size and a data type
 * code, or a managed byte array.
 */
using System;

namespace GARVOLIX.MediaSource.MediaSources.Args {
  public sealed class FrameDataEventArgs : EventArgs {
    private readonly IntPtr _buffer;
    private readonly uint _bufferSize;
    private readonly uint _dataType;
    private readonly byte[] _managedBuffer;

    /// <summary>
    /// A zero pointer here is not marked as a managed frame, so ManagedBuffer stays null.
    /// </summary>
    public FrameDataEventArgs(IntPtr buffer, uint bufferSize, uint dataType = 0) {
      _buffer = buffer;
      _bufferSize = bufferSize;
      _dataType = dataType;
      _managedBuffer = null;
    }

    /// <summary>
    /// BufferSize and DataType stay 0 here, so readers must use the array's own length.
    /// </summary>
    public FrameDataEventArgs(byte[] buffer) {
      _managedBuffer = buffer;
      _buffer = IntPtr.Zero;
    }

    public byte[] ManagedBuffer {
      get { 
        return _managedBuffer; 
      }
    }

    public IntPtr Buffer {
      get { 
        return _buffer; 
      }
    }

    public uint BufferSize {
      get { 
        return _bufferSize; 
      }
    }

    public uint DataType {
      get { 
        return _dataType; 
      }
    }
  }
}
