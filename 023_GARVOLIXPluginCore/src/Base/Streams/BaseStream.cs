/*
 * Binds a stream to a session's device info, stream info and id, hands the real start, stop and
 * query work to three abstract hooks, and fans frame buffers out to a list of observers. Start and
 * StartAsync copy the session's keys into fields and fail early when the session result failed.
 * Otherwise they register the observer and call StartInternal. Stop and StopAsync remove the
 * caller's observer and call StopInternal only once no observer is left, so several observers can
 * share one running stream. The observer list is locked on itself everywhere, and observers that
 * fail with a remoting error are nulled out until none remain and the stream stops.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using GARVOLIX.PluginCore.Base.SessionAutorization.Results;
using GARVOLIX.PluginCore.Base.Streams.Results;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Streams.Observers;
using GARVOLIX.PluginCore.Results;

namespace GARVOLIX.PluginCore.Base.Streams
{
  /// <summary>
  /// IBaseStream implementation
  /// </summary>
  /// <typeparam name="TSID"></typeparam>
  public abstract class BaseStream<TSID>
    : IBaseStream<TSID>
  {
    /// <summary>
    /// Static fields of a generic class are per closed type, so each TSID gets its own logger
    /// field, all created for this class name.
    /// </summary>
    protected static Logger _logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// These three fields stay at their defaults until Start or StartAsync runs; Reconnect later
    /// replaces only the session id.
    /// </summary>
    TSID _sessionId;
    StreamInfo _streamInfo;
    DeviceInfo _deviceInfo;

    protected BaseStream()
    {

    }

    #region Abstract

    /// <summary>
    /// Method for start stream.
    /// </summary>
    /// <param name="sessionId"></param>
    /// <param name="deviceInfo"></param>
    /// <param name="streamInfo"></param>
    /// <param name="token"></param>
    /// <returns></returns>
    protected abstract IStreamStartResult<TSID> StartInternal(TSID sessionId, DeviceInfo deviceInfo, StreamInfo streamInfo, CancellationToken token);

    /// <summary>
    /// Method for stop stream.
    /// </summary>
    /// <param name="sessionId"></param>
    /// <param name="deviceInfo"></param>
    /// <param name="streamInfo"></param>
    /// <returns></returns>
    protected abstract IStreamStopResult<TSID> StopInternal(TSID sessionId, DeviceInfo deviceInfo, StreamInfo streamInfo);

    /// <summary>
    /// Called only through the public query methods, and only while IsStarted is true.
    /// </summary>
    protected abstract ICurrentStreamInfoResult GetCurrentStreamInformation(TSID sessionId, DeviceInfo deviceInfo, StreamInfo streamInfo);

    #endregion Abstract

    #region Properties

    /// <summary>
    /// Stream is started
    /// </summary>
    public bool IsStarted { get; protected set; }

    /// <summary>
    /// Key for streams and device connect 
    /// </summary>
    public TSID SessionId
    {
      get { return _sessionId; }
    }

    public StreamInfo StreamInfo
    {
      get { return _streamInfo; }
    }

    public DeviceInfo DeviceInfo
    {
      get { return _deviceInfo; }
    }

    #endregion Properties

    #region IBaseStream implementations

    /// <summary>
    /// Checks whether the stream belongs to the device and stream info.
    /// </summary>
    /// <param name="deviceInfo"></param>
    /// <param name="streamInfo"></param>
    /// <returns></returns>
    public bool Contains(DeviceInfo deviceInfo, StreamInfo streamInfo = null)
    {
      // Before any start call the device info is null, so an unstarted stream matches nothing.
      if (_deviceInfo == null)
      {
        return false;
      }
      var isStreamInfoParamValid = true;
      // A null streamInfo matches on device alone; for example, Contains(d) is true for every
      // stream of device d, while Contains(d, s) also needs s to equal this stream's info.
      if (streamInfo != null)
      {
        isStreamInfoParamValid = streamInfo.Equals(StreamInfo);
      }
      return _deviceInfo.Equals(deviceInfo)
        && isStreamInfoParamValid;
    }

    /// <summary>
    /// Start stream Async
    /// </summary>
    /// <param name="session"></param>
    /// <param name="streamObserver"></param>
    /// <param name="token"></param>
    /// <returns></returns>
    public Task<IStreamStartResult<TSID>> StartAsync(ISessionStartResult<TSID> session, IStreamObserver streamObserver, CancellationToken token)
    {
      // The fields are set before the success check, so even after a failed start the stream
      // reports the session's device and stream through Contains.
      _deviceInfo = session.SessionKey.DeviceInfo;
      _streamInfo = session.SessionKey.StreamInfo;
      _sessionId = session.SessionId;
      if (!session.ExecuteResult.IsSuccess)
      {
        var errorMessage = string.Format(PluginCoreResources.BaseDeviceStream_SessionIsNull, _deviceInfo, StreamInfo);
        var executeResult = new TaskExecuteResult(session.ExecuteResult.TimeExecute, errorMessage);
        IStreamStartResult<TSID> startResult = new StreamStartResult<TSID>(session.SessionId, StreamInfo, executeResult);
        // The failure result goes back through InTask, and no work is queued on the task factory
        // for it.
        return startResult.InTask();
      }
      // The observer is registered before StartInternal runs and is not removed if StartInternal
      // throws.
      AddObserver(streamObserver);

      // The token goes to StartNew and to StartInternal; if it is cancelled before the task
      // begins, StartInternal never runs and the task ends cancelled.
      return Task.Factory.StartNew<IStreamStartResult<TSID>>(() =>
      {
        var sw = new Stopwatch();
        sw.Start();
        try
        {
          var result = StartInternal(session.SessionId, _deviceInfo, StreamInfo, token);
          // IsStarted depends only on StartInternal returning without throwing; the returned
          // result's IsSuccess is not checked.
          IsStarted = true;
          return result;
        }
        catch (Exception e)
        {
          _logger.Error("Stream StartAsync {0}, {1}. Message:{2}",
            _deviceInfo, StreamInfo, e.Message);
          _logger.Error(e.StackTrace);
          // The failure result carries the time measured up to the exception.
          var executeResult = new TaskExecuteResult(sw.Elapsed, e.Message);
          return new StreamStartResult<TSID>(session.SessionId, StreamInfo, executeResult);
        }
        finally
        {
          // Runs on success and on exception alike.
          sw.Stop();
        }
      }, token);
    }

    /// <summary>
    /// Start stream synchronously
    /// </summary>
    /// <param name="session"></param>
    /// <param name="streamObserver"></param>
    /// <param name="token"></param>
    /// <returns></returns>
    public IStreamStartResult<TSID> Start(ISessionStartResult<TSID> session, IStreamObserver streamObserver, CancellationToken token)
    {
      // Synchronous twin of StartAsync with the same field updates, early failure, observer
      // registration and exception-to-result conversion, but run on the caller's thread.
      _deviceInfo = session.SessionKey.DeviceInfo;
      _streamInfo = session.SessionKey.StreamInfo;
      _sessionId = session.SessionId;
      if (!session.ExecuteResult.IsSuccess)
      {
        var errorMessage = string.Format(PluginCoreResources.BaseDeviceStream_SessionIsNull, _deviceInfo, StreamInfo);
        var executeResult = new TaskExecuteResult(session.ExecuteResult.TimeExecute, errorMessage);
        return new StreamStartResult<TSID>(session.SessionId, StreamInfo, executeResult);
      }

      AddObserver(streamObserver);
      var sw = new Stopwatch();
      sw.Start();
      try
      {
        var result = StartInternal(session.SessionId, _deviceInfo, StreamInfo, token);
        IsStarted = true;
        return result;
      }
      catch (Exception e)
      {
        _logger.Error("Stream Start {0}, {1}. Message:{2}",
          _deviceInfo, StreamInfo, e.Message);
        _logger.Error(e.StackTrace);
        var executeResult = new TaskExecuteResult(sw.Elapsed, e.Message);
        return new StreamStartResult<TSID>(session.SessionId, StreamInfo, executeResult);
      }
      finally
      {
        // The stopwatch only feeds the error result; a successful result carries whatever timing
        // StartInternal reports.
        sw.Stop();
      }
    }

    /// <summary>
    /// Stop stream asnychronously
    /// </summary>
    /// <param name="streamObserver"></param>
    /// <param name="token"></param>
    /// <returns></returns>
    public Task<IStreamStopResult<TSID>> StopAsync(IStreamObserver streamObserver, CancellationToken token)
    {
      // The observer is removed before the count is checked, so only the last observer actually
      // stops the stream. For example, with observers A and B, stopping A leaves a count of 1 and
      // returns a success with zero time, and StopInternal is not called.
      RemoveObserver(streamObserver);
      if (_observers.Count > 0)
      {
        var executeResult = new TaskExecuteResult(TimeSpan.Zero);
        IStreamStopResult<TSID> cq = new StreamStopResult<TSID>(SessionId, StreamInfo, executeResult);
        return cq.InTask();
      }

      // An exception from StopInternal faults the returned task, and the finally block still
      // clears IsStarted.
      return Task.Factory.StartNew<IStreamStopResult<TSID>>(() =>
      {
        try
        {
          return StopInternal(SessionId, _deviceInfo, StreamInfo);
        }
        finally
        {
          IsStarted = false;
        }
      }, token);

    }

    /// <summary>
    /// Stop stream synchronously
    /// </summary>
    /// <param name="streamObserver"></param>
    /// <param name="token"></param>
    /// <returns></returns>
    public IStreamStopResult<TSID> Stop(IStreamObserver streamObserver, CancellationToken token)
    {
      // A null observer skips the observer check and stops the stream at once, whether or not
      // other observers remain.
      if (streamObserver != null)
      {
        RemoveObserver(streamObserver);
        if (_observers.Count > 0)
        {
          var executeResult = new TaskExecuteResult(TimeSpan.Zero);
          return new StreamStopResult<TSID>(SessionId, StreamInfo, executeResult);
        }
      }
      try
      {
        return StopInternal(SessionId, _deviceInfo, StreamInfo);
      }
      finally
      {
        // IsStarted is cleared even when StopInternal throws, and that exception then reaches the
        // caller.
        IsStarted = false;
      }
    }

    /// <summary>
    /// Get current stream information async
    /// </summary>
    /// <param name="token"></param>
    /// <returns></returns>
    public Task<ICurrentStreamInfoResult> GetCurrentStreamInformationAsync(CancellationToken token)
    {
      // A stream that was never started, or has been stopped, gets a failure result with zero
      // time, and the abstract hook is not called.
      if (!IsStarted)
      {
        var errorMessage = string.Format(PluginCoreResources.BaseStream_ParamemterStreamNotExist, _deviceInfo, StreamInfo);
        var executeResult = new TaskExecuteResult(TimeSpan.Zero, errorMessage);
        ICurrentStreamInfoResult cq = new CurrentStreamInfoResult(executeResult);
        return cq.InTask();
      }

      // The token only governs whether the task starts; it is not passed to the hook.
      return Task.Factory.StartNew(() => GetCurrentStreamInformation(SessionId, _deviceInfo, StreamInfo), token);
    }

    /// <summary>
    /// Get current stream information sync
    /// </summary>
    /// <param name="token"></param>
    /// <returns></returns>
    public ICurrentStreamInfoResult GetCurrentStreamInformation(CancellationToken token)
    {
      if (!IsStarted)
      {
        var errorMessage = string.Format(PluginCoreResources.BaseStream_ParamemterStreamNotExist, _deviceInfo, StreamInfo);
        var executeResult = new TaskExecuteResult(TimeSpan.Zero, errorMessage);
        ICurrentStreamInfoResult cq = new CurrentStreamInfoResult(executeResult);
        return cq;
      }

      // Runs the hook on the caller's thread; any exception from it propagates to the caller.
      return GetCurrentStreamInformation(SessionId, _deviceInfo, StreamInfo);
    }


    /// <summary>
    /// Reconnect stream
    /// </summary>
    /// <param name="session"></param>
    /// <param name="token"></param>
    /// <returns></returns>
    public bool Reconnect(ISessionStartResult<TSID> session, CancellationToken token)
    {
      // The stop result is ignored. SessionId takes the new session's id, which StartInternal
      // also gets.
      StopInternal(SessionId, _deviceInfo, StreamInfo);
      _sessionId = session.SessionId;
      var startResult = StartInternal(session.SessionId, _deviceInfo, StreamInfo, token);
      // Only StartInternal's reported success counts here. IsStarted and the observer list are
      // left as they were, and exceptions from either hook propagate to the caller.
      return startResult.ExecuteResult.IsSuccess;
    }

    /// <summary>
    /// Add new stream observer 
    /// </summary>
    /// <param name="streamObserver"></param>
    public void AddObserver(IStreamObserver streamObserver)
    {
      // The list itself is the lock object shared by every method here that touches the observers.
      lock (_observers)
      {
        // Observers are distinct by Id, so adding a second observer with an Id already present is
        // ignored; null slots are skipped during the search.
        var exist = _observers.FirstOrDefault(o => o != null && o.Id == streamObserver.Id);
        if (exist == null)
        {
          _observers.Add(streamObserver);
        }
      }
    }

    /// <summary>
    /// Remove stream observer 
    /// </summary>
    /// <param name="streamObserver"></param>
    public void RemoveObserver(IStreamObserver streamObserver)
    {
      lock (_observers)
      {
        // Rebuilding the list drops every entry with the given Id and also every null slot left by
        // SendNewFrame, so the later counts in Stop and StopAsync see only live observers.
        var prepareForSave = _observers.Where(o => o != null && o.Id != streamObserver.Id).ToList();
        _observers.Clear();
        _observers.AddRange(prepareForSave);
      }
    }

    /// <summary>
    /// Is have stream observer
    /// </summary>
    /// <returns></returns>
    public bool IsEmptyObserver()
    {
      // Reads the count without taking the lock.
      return _observers == null || _observers.Count == 0;
    }

    /// <summary>
    /// Prepare frame to send to observer
    /// </summary>
    /// <param name="buffer"></param>
    public void SendNewFrame(byte[] buffer)
    {
      // The loop runs over a copy taken under the lock. Failed observers are nulled in the list,
      // not removed.
      List<IStreamObserver> observers;
      lock (_observers)
      {
        // The snapshot lets observer callbacks run outside the lock and keeps the loop stable if
        // the list changes during delivery.
        observers = _observers.ToList();
      }
      for (var i = 0; i < observers.Count; i++)
      {
        var observer = observers[i];
        try
        {
          if (observer != null)
          {
            observer.ReceiveNewFrame(buffer);
          }
        }
        catch (System.Runtime.Remoting.RemotingException)
        {
          // TearDown stream
          lock (_observers)
          {
            var index = _observers.IndexOf(observer);
            if (index >= 0)
            {
              // A null slot marks a dead observer that StopOnRemotingException can count. For
              // example, [A, B] with A failing becomes [null, B] and keeps streaming; if B fails
              // later, [null, null] stops the stream.
              _observers[index] = null;
            }
          }
          StopOnRemotingException();
        }
        catch (Exception ex)
        {
          // Any other failure is only logged; the observer stays registered and receives later
          // frames.
          _logger.Error(PluginCoreResources.BaseStream_SendNewFrameError
            , _deviceInfo, _streamInfo, ex.Message);
        }
      }
    }

    public void Dispose()
    {
      // Passing true suppresses the finalizer, so this cleanup does not run a second time from
      // ~BaseStream.
      Dispose(true);
    }

    #endregion IBaseStream implementations

    /// <summary>
    /// Dispose
    /// </summary>
    /// <param name="disposing"></param>
    void Dispose(bool disposing)
    {
      if (disposing)
      {
        GC.SuppressFinalize(this);
      }
      // The same cleanup runs from Dispose() and from the finalizer: it clears the observers,
      // clears IsStarted, and then calls StopInternal.
      lock (_observers)
      {
        _observers.Clear();
      }
      IsStarted = false;
      // StopInternal is called whether or not the stream was started, with default field values if
      // Start never ran.
      StopInternal(SessionId, _deviceInfo, StreamInfo);
    }

    ~BaseStream()
    {
      Dispose(false);
    }

    /// <summary>
    /// To get info as structure with user func to set ref parameter
    /// </summary>
    /// <typeparam name="TStruct"></typeparam>
    /// <param name="func"></param>
    /// <returns></returns>
    protected TStruct GetStructure<TStruct>(Func<IntPtr, int, uint> func)
      where TStruct : struct
    {
      // func gets the wrapper's pointer and size and fills that memory. The struct is then copied
      // out with Marshal.PtrToStructure before the wrapper is disposed, and func's uint return
      // value is ignored.
      using (var structPtr = new StructWrapper<TStruct>(default(TStruct)))
      {
        func((structPtr).Ptr, (structPtr).Size);
        var device = (TStruct)Marshal.PtrToStructure(structPtr.Ptr, typeof(TStruct));
        return device;
      }
    }

    /// <summary>
    /// Observers collection
    /// </summary>
    private readonly List<IStreamObserver> _observers = new List<IStreamObserver>();

    void StopOnRemotingException()
    {
      lock (_observers)
      {
        // All also returns true for an empty list, so a list emptied some other way also counts as
        // having no observer left.
        var noHasObserver = _observers.All(o => o == null);

        if (noHasObserver)
        {
          _logger.Error(PluginCoreResources.BaseStream_StopOnRemotingException, _deviceInfo, StreamInfo);
          _observers.Clear();
          try
          {
            // The stop runs on a worker thread that no one waits for, so its result and any
            // exception go unobserved; IsStarted is cleared right away.
            Task.Factory.StartNew(() => StopInternal(SessionId, _deviceInfo, StreamInfo));
          }
          finally
          {
            IsStarted = false;
          }
        }
      }
    }
  }
}
