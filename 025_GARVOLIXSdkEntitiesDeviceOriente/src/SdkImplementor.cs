using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Base of the vendor SDK implementors: one singleton per vendor that turns the entity calls
    /// into calls of that vendor's native SDK. What every vendor has (search, logout, live stop,
    /// record queries and playback by time) is abstract. The rest is virtual: a vendor whose SDK
    /// offers the operation overrides it, and the others report it as not supported.
    /// </summary>
    public abstract class SdkImplementor
    {
        private static readonly Encoding DefaultEncoding = Encoding.GetEncoding(1251);

        #region Vendor parts

        internal abstract VendorFactory Factory { get; }

        internal abstract AlarmService AlarmService { get; }

        /// <summary>
        /// Encoding of the strings the vendor's devices keep in fixed byte fields.
        /// </summary>
        internal virtual Encoding CurrentEncoding
        {
            get { return DefaultEncoding; }
        }

        #endregion

        #region Abstract operations

        public abstract void StartSearchDevices(Action<SearchDevicesEventArgs> onNewDevice, string localIp = null);

        public abstract void StopSearchDevices();

        public abstract void Logout(int loginId);

        public abstract void RealPlayStop(int playId);

        public abstract List<IMarshalNetRecordFileInfo> QueryRecordFiles(DeviceConnection deviceConnection, int channelId,
                                                                         DateTime timeStart, DateTime timeEnd);

        public abstract int PlayBackByTimeEx(DeviceConnection deviceConnection, int channelId, DateTime timeStart,
                                             DateTime timeEnd, IntPtr hWnd, Delegate cbDownloadPosCallBack = null,
                                             Delegate cbRealDataCallBack = null);

        #endregion

        #region Operations a vendor SDK may offer

        public virtual List<string> GetChannelNames(DeviceConnection deviceConnection, int channelCount)
        {
            throw NotSupported("GetChannelNames");
        }

        public virtual int RealPlayStart(DeviceConnection deviceConnection, int channelNum, StreamTypes streamType)
        {
            throw NotSupported("RealPlayStart");
        }

        public virtual void RealPlayPause(int nPort, bool pause)
        {
            throw NotSupported("RealPlayPause");
        }

        public virtual int BindHwndToPort(IntPtr hWnd)
        {
            throw NotSupported("BindHwndToPort");
        }

        public virtual void UnbindHwndFromPort(int nPort)
        {
            throw NotSupported("UnbindHwndFromPort");
        }

        public virtual void StartRecord(int playId, string fileName)
        {
            throw NotSupported("StartRecord");
        }

        public virtual void StopRecord(int playId)
        {
            throw NotSupported("StopRecord");
        }

        public virtual int GetFreePort()
        {
            throw NotSupported("GetFreePort");
        }

        public virtual void ReleasePort(int nPort)
        {
            throw NotSupported("ReleasePort");
        }

        public virtual void InputData(int nPort, IntPtr buffer, uint nSize)
        {
            throw NotSupported("InputData");
        }

        public virtual void SetRealDataCallBack(int playId, Delegate cbRealDataCallBack)
        {
            throw NotSupported("SetRealDataCallBack");
        }

        public virtual void SetFileEndCallBack(int nPort, Delegate cbFileEnd)
        {
            throw NotSupported("SetFileEndCallBack");
        }

        public virtual void OpenFile(int nPort, string fileName)
        {
            throw NotSupported("OpenFile");
        }

        public virtual void CloseFile(int nPort)
        {
            throw NotSupported("CloseFile");
        }

        public virtual int PlaybackByRecordFile(DeviceConnection deviceConnection, Channel channel,
                                                IMarshalNetRecordFileInfo netRecordFileInfo, IntPtr hWnd,
                                                Delegate cbDownloadPosCallBack, Delegate cbRealDataCallBack)
        {
            throw NotSupported("PlaybackByRecordFile");
        }

        public virtual void StopPlayBack(int playbackId)
        {
            throw NotSupported("StopPlayBack");
        }

        public virtual void SeekPlayBack(int playbackId, uint offsetTime, uint offsetByte)
        {
            throw NotSupported("SeekPlayBack");
        }

        public virtual void PlayBackControlDirection(int playbackId, bool backwardPlayDirection)
        {
            throw NotSupported("PlayBackControlDirection");
        }

        public virtual void PausePlayBack(int playbackId, bool pausePlayback)
        {
            throw NotSupported("PausePlayBack");
        }

        public virtual bool FastPlayBack(int playbackId)
        {
            throw NotSupported("FastPlayBack");
        }

        public virtual bool SlowPlayBack(int playbackId)
        {
            throw NotSupported("SlowPlayBack");
        }

        public virtual void NormalPlayBack(int playbackId)
        {
            throw NotSupported("NormalPlayBack");
        }

        public virtual void StepPlayBack(int playbackId, bool stop)
        {
            throw NotSupported("StepPlayBack");
        }

        public virtual int DownloadByTime(DeviceConnection deviceConnection, int channelId, DateTime timeStart,
                                          DateTime timeEnd, string fileNameToSave, Delegate cbDownloadPosCallBack)
        {
            throw NotSupported("DownloadByTime");
        }

        public virtual void PtzMove(DeviceConnection deviceConnection, int channelId,
                                    PtzDirectionCommand ptzDirectionCommand, byte ptzSpeed, bool performStop)
        {
            throw NotSupported("PtzMove");
        }

        public virtual void PtzFastGoTo(DeviceConnection deviceConnection, int channelId, int shiftX, int shiftY,
                                        int shiftZoom)
        {
            throw NotSupported("PtzFastGoTo");
        }

        public virtual void PtzGoToPreset(DeviceConnection deviceConnection, int channelId, int presetNumber)
        {
            throw NotSupported("PtzGoToPreset");
        }

        public virtual void PtzPerformTour(DeviceConnection deviceConnection, int channelId, int tourNumber,
                                           PtzTourAction ptzTourAction)
        {
            throw NotSupported("PtzPerformTour");
        }

        public virtual void PtzPerformLineScan(DeviceConnection deviceConnection, int channelId, bool performStop,
                                               uint speed = 4)
        {
            throw NotSupported("PtzPerformLineScan");
        }

        private NotSupportedException NotSupported(string operation)
        {
            return new NotSupportedException(string.Format("{0}: операция {1} не поддерживается SDK производителя",
                                                            GetType().Name, operation));
        }

        #endregion

        #region Strings in fixed byte fields

        /// <summary>
        /// Reads a NUL-terminated string from a fixed byte field: the text ends at the first NUL,
        /// the padding after it is dropped. Null stays null.
        /// </summary>
        public string BytesToString(byte[] bytes)
        {
            return BytesToString(bytes, CurrentEncoding);
        }

        /// <summary>
        /// <see cref="BytesToString(byte[])"/> with the default code page 1251, for callers that
        /// hold no vendor implementor.
        /// </summary>
        public static string DefaultBytesToString(byte[] bytes)
        {
            return BytesToString(bytes, DefaultEncoding);
        }

        private static string BytesToString(byte[] bytes, Encoding encoding)
        {
            if (bytes == null)
                return null;
            var length = Array.IndexOf(bytes, (byte)0);
            return encoding.GetString(bytes, 0, length < 0 ? bytes.Length : length);
        }

        public byte[] StringToBytes(string value)
        {
            return value == null ? null : CurrentEncoding.GetBytes(value);
        }

        /// <summary>
        /// Writes the string into the fixed field in place: the rest of the field is cleared, and a
        /// text longer than the field is cut to its size.
        /// </summary>
        public void StringToBytes(string value, ref byte[] field)
        {
            Array.Clear(field, 0, field.Length);
            if (value == null)
                return;
            var bytes = CurrentEncoding.GetBytes(value);
            Array.Copy(bytes, field, Math.Min(bytes.Length, field.Length));
        }

        #endregion

        #region Native structures

        /// <summary>
        /// Lets the SDK fill a structure: the function gets a zeroed native buffer of the
        /// structure's size and that size, and the structure is read back from the buffer.
        /// </summary>
        public static TStruct GetStructure<TStruct>(Func<IntPtr, int, uint> func) where TStruct : struct
        {
            var size = Marshal.SizeOf(typeof(TStruct));
            var ptr = Marshal.AllocHGlobal(size);
            try
            {
                ZeroMemory(ptr, size);
                func(ptr, size);
                return (TStruct)Marshal.PtrToStructure(ptr, typeof(TStruct));
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        /// <summary>
        /// Reads a structure from a buffer the SDK handed to a callback. Only the bufferLength
        /// bytes the SDK filled are taken; a shorter buffer leaves the remaining fields zero.
        /// </summary>
        public static TStruct GetStructure<TStruct>(IntPtr buffer, uint bufferLength) where TStruct : struct
        {
            var size = Marshal.SizeOf(typeof(TStruct));
            if (bufferLength >= size)
                return (TStruct)Marshal.PtrToStructure(buffer, typeof(TStruct));

            var bytes = new byte[size];
            Marshal.Copy(buffer, bytes, 0, (int)bufferLength);
            var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                return (TStruct)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(TStruct));
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// Hands the SDK a structure: it is copied into a zeroed native buffer, so padding bytes
        /// carry no leftover memory, and the action gets the buffer and its size.
        /// </summary>
        public static void SetStructure<TStruct>(TStruct structure, Action<IntPtr, int> action) where TStruct : struct
        {
            var size = Marshal.SizeOf(structure);
            var ptr = Marshal.AllocHGlobal(size);
            try
            {
                ZeroMemory(ptr, size);
                Marshal.StructureToPtr(structure, ptr, false);
                action(ptr, size);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        protected static void ZeroMemory(IntPtr ptr, int size)
        {
            Marshal.Copy(new byte[size], 0, ptr, size);
        }

        #endregion
    }
}
