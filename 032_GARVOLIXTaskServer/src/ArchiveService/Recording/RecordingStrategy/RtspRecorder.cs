/*
 * Wraps a recording handle from the RtspRecorderWrap library and passes its data, header and error
 * callbacks on to managed subscribers. Start asks the library for a callback-driven recording of
 * the stream address and keeps the returned IntPtr, and Stop releases it. Subscribers attach
 * through two custom events. When either event's invocation list becomes empty, OnNoSubscribers is
 * raised with the stream address. Start, Stop, both header requests and the event accessors share
 * one lock and the _isStarted flag, so a header request on a stopped recorder only logs and
 * returns.
 */
namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.ServiceModel;
    using GARVOLIX.RtspRecorderWrap;
    using GARVOLIX.TaskServer.Core;

    public class RtspRecorder
    {
        #region Constructors

        /// <summary>
        /// The three library callbacks are bound once here, so every Start passes the same delegate
        /// instances. The timeout (default 0) and the TCP flag (default true) go unchanged to
        /// StartCallbackRecord.
        /// </summary>
        public RtspRecorder(string rtsp, WriteMessageDelegate writeCallback, int timeout = 0, bool useTcpForRecord = true)
        {
            Rtsp = rtsp;
            _timeout = timeout;

            _recieveDataCallback = InternalReceiveDataCallback;
            _recieveHeaderCallback = InternalReceiveHeaderCallback;
            _errorCallback = InternallErrorCallback;
            _useTcpForRecord = useTcpForRecord;
            WriteCallback = writeCallback;
        }

        #endregion

        #region Fields

        private readonly GARVOLIX.RtspRecorderWrap.RtspRecorder.RecieveDataCallback _recieveDataCallback;

        private readonly GARVOLIX.RtspRecorderWrap.RtspRecorder.RecieveHeaderCallback _recieveHeaderCallback;

        private readonly GARVOLIX.RtspRecorderWrap.RtspRecorder.ErrorCallback _errorCallback;

        /// <summary>
        /// Handle from StartCallbackRecord. IntPtr.Zero means no active recording; it is reset
        /// after Stop and after a failed start.
        /// </summary>
        private IntPtr _recorder;

        private readonly int _timeout;

        /// <summary>
        /// True only between a successful Start and the next Stop.
        /// </summary>
        private bool _isStarted;

        /// <summary>
        /// Written by the error callback without taking the lock, and reset at the start of each
        /// Start attempt.
        /// </summary>
        private bool _isError;

        /// <summary>
        /// Name of the last reported error code, passed to OnErrorOccured.
        /// </summary>
        private string _errorMessage;

        #endregion

        #region Properties

        public string Rtsp { get; private set; }

        /// <summary>
        /// Read from the library only after a non-zero handle is returned; it keeps its last value
        /// after Stop.
        /// </summary>
        public uint BufferSize { get; private set; }

        #endregion

        #region EventsAndDelegates

        public delegate void Unsubscribe(string rtsp);

        public delegate void ErrorOccured(string rtsp, string errorMessage);

        public delegate void ExternalReceiveDataCallback(byte[] buf, int bufSize, bool isHeaderData);

        public delegate void ExternalReceiveHeaderCallback(byte[] buf, int bufSize);

        public delegate void WriteMessageDelegate(string message, params object[] args);

        /// <summary>
        /// Raised while _locker is held, from the remove accessor of either subscriber event.
        /// </summary>
        public event Unsubscribe OnNoSubscribers;

        public event ErrorOccured OnErrorOccured;

        /// <summary>
        /// Passed to StartCallbackRecord as its TCP flag on every start.
        /// </summary>
        private bool _useTcpForRecord;

        #endregion

        #region Interface Implementations

        public event ExternalReceiveDataCallback OnReceiveDataCallback
        {
            add
            {
                lock (_locker)
                {
                    // Delegate.Combine(value, existing) puts the new handler first, so the newest
                    // subscriber is invoked before the older ones.
                    _externalReceiveDataCallback = (ExternalReceiveDataCallback)Delegate.Combine(value, _externalReceiveDataCallback);

                    WriteCallback("RtspRecoder OnReceiveDataCallback SUBSCRIBE subscribers count = {0}",
                        _externalReceiveDataCallback.GetInvocationList().Count());
                }
            }
            remove
            {
                lock (_locker)
                {
                    // Removing from an already empty list leaves it null, so the check below
                    // raises OnNoSubscribers again on each such remove.
                    _externalReceiveDataCallback -= value;

                    WriteCallback("RtspRecoder OnReceiveDataCallback UNSUBSCRIBE subscribers count = {0}",
                        _externalReceiveDataCallback == null ? 0 : _externalReceiveDataCallback.GetInvocationList().Count());

                    // A non-null delegate always has at least one entry, so only null passes here.
                    // Example: with two subscribers, the first remove leaves a count of 1 and
                    // raises nothing; the second sets the field to null and raises the event.
                    if (_externalReceiveDataCallback == null || _externalReceiveDataCallback.GetInvocationList().Length == 0)
                    {
                        // Runs while _locker is held on this thread. Monitor is reentrant, so the
                        // handler can call Stop on this instance without blocking.
                        if (OnNoSubscribers != null) OnNoSubscribers(Rtsp);
                    }
                }
            }
        }

        public event ExternalReceiveHeaderCallback OnReceiveHeaderCallback
        {
            add
            {
                lock (_locker)
                {
                    // Same ordering as the data event, but without logging.
                    _externalReceiveHeaderCallback = (ExternalReceiveHeaderCallback)Delegate.Combine(value, _externalReceiveHeaderCallback);
                }
            }
            remove
            {
                lock (_locker)
                {
                    _externalReceiveHeaderCallback -= value;

                    // Checked on its own: emptying the header list raises OnNoSubscribers even if
                    // data subscribers remain.
                    if (_externalReceiveHeaderCallback == null || _externalReceiveHeaderCallback.GetInvocationList().Length == 0)
                    {
                        if (OnNoSubscribers != null) OnNoSubscribers(Rtsp);
                    }
                }
            }
        }

        private ExternalReceiveDataCallback _externalReceiveDataCallback;

        private ExternalReceiveHeaderCallback _externalReceiveHeaderCallback;

        #endregion

        #region WriteMessageDelegate

        private WriteMessageDelegate WriteCallback;

        #endregion

        #region Methods

        /// <summary>
        /// Returns whether a recording is active after the call. A second call while started only
        /// logs and returns true.
        /// </summary>
        public bool Start()
        {
            lock (_locker)
            {
                if (!_isStarted)
                {
                    _isError = false;
                    WriteCallback("RtspRecorder starting... {0}. Process Id {1}", Rtsp, Process.GetCurrentProcess().Id);
                    _recorder = GARVOLIX.RtspRecorderWrap.RtspRecorder.StartCallbackRecord(
                                                           Rtsp,
                                                           _timeout,
                                                           _useTcpForRecord,
                                                           _recieveDataCallback,
                                                           _recieveHeaderCallback,
                                                           _errorCallback);
                    // Logged before the handle is checked, so a failed start also logs a zero
                    // recorderId.
                    WriteCallback("RtspRecorder started. recorderId = {1}. {0}. Process Id {2}", Rtsp, _recorder.ToString(), Process.GetCurrentProcess().Id);
                    if (_recorder != IntPtr.Zero)
                    {
                        _isStarted = true;
                        BufferSize = GARVOLIX.RtspRecorderWrap.RtspRecorder.GetBufferSize(_recorder);
                    }

                    // _isError can be set by the error callback during StartCallbackRecord, so a
                    // non-zero handle with an early error still reports a failed start; the handle
                    // is released here and cleared so a later Start creates a new recorder.
                    if (_recorder == IntPtr.Zero || _isError)
                    {
                        if (_recorder != IntPtr.Zero)
                        {
                            GARVOLIX.RtspRecorderWrap.RtspRecorder.Stop(_recorder);
                            _recorder = IntPtr.Zero;
                        }
                        _isStarted = false;
                    }
                }
                else
                {
                    WriteCallback("RtspRecorder already started. recorderId = {1}. {0}. Process Id {2}", Rtsp, _recorder.ToString(), Process.GetCurrentProcess().Id);
                }

                // False after a zero handle or an early error; the handle has already been
                // released by then.
                return _isStarted;
            }
        }

        /// <summary>
        /// Does nothing when not started. Afterwards the handle is zero, so a later Start asks the
        /// library for a new recorder.
        /// </summary>
        public void Stop()
        {
            lock (_locker)
            {
                if (_isStarted)
                {
                    WriteCallback("RtspRecorder stopping... {0}. recorderId = {1}. Process Id {2}", Rtsp, _recorder.ToString(), Process.GetCurrentProcess().Id);
                    GARVOLIX.RtspRecorderWrap.RtspRecorder.Stop(_recorder);
                    WriteCallback("RtspRecorder stopped. {0}. recorderId = {1}. Process Id {2}", Rtsp, _recorder.ToString(), Process.GetCurrentProcess().Id);
                    _recorder = IntPtr.Zero;
                    _isStarted = false;
                }
            }
        }

        /// <summary>
        /// Asks the library to write the header for the active recording. A false result becomes a
        /// HeaderRequestException naming the stream.
        /// </summary>
        public void WriteFileHeader()
        {
            lock (_locker)
            {
                if (!_isStarted)
                {
                    WriteCallback("RtspRecoder WriteFileHeader is called on stopped recorder.");
                    return;
                }

                if (!GARVOLIX.RtspRecorderWrap.RtspRecorder.WriteHeader(_recorder))
                {
                    throw new HeaderRequestException(String.Format(Resource.RecordingPoolRtsp_CanNotWriteFileHeader, Rtsp));
                }
            }
        }

        /// <summary>
        /// Same guard and exception as WriteFileHeader, including the same resource message, but
        /// calls the library's GetHeader.
        /// </summary>
        public void GetFileHeader()
        {
            lock (_locker)
            {
                if (!_isStarted)
                {
                    WriteCallback("RtspRecoder GetFileHeader is called on stopped recorder.");
                    return;
                }

                if (!GARVOLIX.RtspRecorderWrap.RtspRecorder.GetHeader(_recorder))
                {
                    throw new HeaderRequestException(String.Format(Resource.RecordingPoolRtsp_CanNotWriteFileHeader, Rtsp));
                }
            }
        }

        /// <summary>
        /// Called by the library without taking _locker. The delegate field is read once into a
        /// local, so a concurrent remove cannot set it to null between the check and the call.
        /// </summary>
        private void InternalReceiveDataCallback(byte[] buf, int bufSize, bool isHeaderData)
        {
            var handler = _externalReceiveDataCallback;
            if (handler != null) handler(buf, bufSize, isHeaderData);
        }

        private void InternalReceiveHeaderCallback(byte[] buf, int bufSize)
        {
            // Logs each header arrival, even when nobody is subscribed.
            WriteCallback("RtspRecoder Got ReceiveHeaderCallback");
            var handler = _externalReceiveHeaderCallback;
            if (handler != null) handler(buf, bufSize);
        }

        /// <summary>
        /// Turns the library's error code into its name and raises OnErrorOccured. Example:
        /// Disconnect sets _isError, stores "Disconnect" and calls handlers with (Rtsp,
        /// "Disconnect").
        /// </summary>
        private void InternallErrorCallback(string rtspPath, ErrorCode errorCode)
        {
            WriteCallback("RtspRecoder Got ErrorCallback: {0}", errorCode);
            // Set before the switch, so even an unlisted code that throws below leaves the error
            // flag set for Start's check.
            _isError = true;
            switch (errorCode)
            {
                case ErrorCode.UnknowError:
                    _errorMessage = "UnknowError";
                    break;
                case ErrorCode.Disconnect:
                    _errorMessage = "Disconnect";
                    break;
                case ErrorCode.OpenInputFileError:
                    _errorMessage = "OpenInputFileError";
                    break;
                case ErrorCode.OpenOutputFileError:
                    _errorMessage = "OpenOutputFileError";
                    break;
                case ErrorCode.EmptyFilename:
                    _errorMessage = "EmptyFilename";
                    break;
                case ErrorCode.RecievedCallbackIsNull:
                    _errorMessage = "RecievedCallbackIsNull";
                    break;
                case ErrorCode.AllocCallbackError:
                    _errorMessage = "AllocCallbackError";
                    break;
                case ErrorCode.OutputFormatNotMatchFormat:
                    _errorMessage = "OutputFormatNotMatchFormat";
                    break;
                case ErrorCode.VideoStreamNotExist:
                    _errorMessage = "VideoStreamNotExist";
                    break;
                case ErrorCode.WriteHeaderError:
                    _errorMessage = "WriteHeaderError";
                    break;
                case ErrorCode.OpenInputDictionaryError:
                    _errorMessage = "OpenInputDictionaryError";
                    break;
                case ErrorCode.OpenInputFindStreamError:
                    _errorMessage = "OpenInputFindStreamError";
                    break;
                default:
                    // Thrown into the library's callback; OnErrorOccured is not raised for such a
                    // code.
                    throw new ArgumentOutOfRangeException("errorCode", errorCode, null);
            }

            // Copied to a local for the same reason as in the data callback.
            var handler = OnErrorOccured;
            if (handler != null)
            {
                handler(Rtsp, _errorMessage);
            }
        }

        #region Locks

        /// <summary>
        /// The one lock shared by Start, Stop, both header requests and the event accessors.
        /// </summary>
        private readonly object _locker = new object();

        #endregion

        #endregion
    }
}
