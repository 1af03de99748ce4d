/*
 * Turns HikVision SDK alarm notifications into start and end events for motion detection on
 * channels and for alarm inputs. InitializationInternal registers MessageCallBack with the SDK.
 * StartListenInternal and StopListenInternal open and close the SDK alarm channel for a session
 * and time each call. MessageCallBack ignores sessions the holder has not registered, decodes the
 * buffer and dispatches by alarm type. Each active channel or input gets a timer in a per-key
 * dictionary. The first notification raises a start event and later ones restart the timer. When a
 * timer fires with no newer notification, its handler raises the end event and removes the timer.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Timers;
using GARVOLIX.Plugin2.HikVision.Helpers;
using GARVOLIX.PluginCore.Base.Alarm;
using GARVOLIX.PluginCore.Base.Alarm.Results;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Alarm.Actions;
using GARVOLIX.PluginCore.Results.Alarm.Enum;
using GARVOLIX.SdkWrapper.Hik;
using GARVOLIX.PluginCore.Enums;

namespace GARVOLIX.Plugin2.HikVision.Alarm
{
  internal class HikVisionDeviceAlarm : BaseDeviceAlarm<IHikVisionDeviceAlarmRegisterHolder, SessionAutorization.HikSessionId>
                                       , IHikVisionDeviceAlarm
  {
    #region SessionIdField
    /// <summary>
    /// Quiet period in milliseconds: a channel or input is reported as ended once this long passes
    /// with no new notification for it.
    /// </summary>
    private const int TimeoutInterval = 3000;
    /// <summary>
    /// Keeping the delegate in a field holds a reference to it for this object's lifetime, so the
    /// callback handed to the native SDK is not collected while it is registered.
    /// </summary>
    private readonly FMsgCallBack _cbMessageCallBack;
    private readonly IChannelNumberConverter _channelConverter;
    /// <summary>
    /// Per alarm key, maps a device channel number to the timer that ends its motion alarm; the
    /// inner dictionaries are plain Dictionary instances, so changes to them are made under
    /// _motionLockObj.
    /// </summary>
    private readonly ConcurrentDictionary<IAlarmKey, Dictionary<int, Timer>> _motionDetectDict = new ConcurrentDictionary<IAlarmKey, Dictionary<int, Timer>>();
    private readonly object _motionLockObj = new object();
    /// <summary>
    /// Per alarm key, maps a one-based alarm input number to its end timer, guarded the same way by
    /// _alarmInputLockObj.
    /// </summary>
    private readonly ConcurrentDictionary<IAlarmKey, Dictionary<int, Timer>> _alarmInputDict = new ConcurrentDictionary<IAlarmKey, Dictionary<int, Timer>>();
    private readonly object _alarmInputLockObj = new object();
    #endregion SessionIdField

    #region Constructor
    public HikVisionDeviceAlarm(IHikVisionDeviceAlarmRegisterHolder alarmHolder, IChannelNumberConverter channelConverter)
      : base(alarmHolder)
    {
      _channelConverter = channelConverter;
      _cbMessageCallBack = MessageCallBack;
    }

    #endregion Constructor

    #region Properties

    protected override int VendorId
    {
      get { return (int)Vendor.HikVision; }
    }

    #endregion Properties

    #region BaseDeviceAlarm Overriden

    protected override void InitializationInternal()
    {
      // Passes the stored delegate rather than converting MessageCallBack anew, so the registered
      // callback stays referenced by this object.
      HikClient.SetDVRMessageCallBack_V30(_cbMessageCallBack);
    }

    protected override IStartListenResult StartListenInternal(DeviceInfo deviceInfo, AlarmType alarmType,
                                           int inputNumber, SessionAutorization.HikSessionId sessionId)
    {
      // The elapsed time is read inside try, before finally stops the watch, so the result carries
      // the SDK call duration on success and on failure alike.
      var watch = new System.Diagnostics.Stopwatch();
      watch.Start();
      try
      {
        // Only the session id reaches the SDK; alarmType and inputNumber go only into the result
        // and the log.
        HikClient.SetupAlarmChan_V30((int) sessionId);
        var elapsedTime = new TaskExecuteResult(watch.Elapsed);

        return new StartListenResult(deviceInfo, alarmType, inputNumber, elapsedTime);
      }
      catch (Exception ex)
      {
        _logger.Error("{0}, alarmType: {1}, inputNumber:{2}, sessionId: {3}, Message:{4}",
                      deviceInfo, alarmType, inputNumber, sessionId, ex.Message);
        _logger.Error(ex.StackTrace);

        // Failure is reported through the result's message instead of an exception, so callers get
        // an error result that still carries the elapsed time.
        var elapsedTime = new TaskExecuteResult(watch.Elapsed, ex.Message);
        return new StartListenResult(deviceInfo, alarmType, inputNumber, elapsedTime);
      }
      finally
      {
        watch.Stop();
      }

    }

    protected override IStopListenResult StopListenInternal(DeviceInfo deviceInfo, AlarmType alarmType, int inputNumber, SessionAutorization.HikSessionId sessionId)
    {
      var watch = new System.Diagnostics.Stopwatch();
      watch.Start();
      try
      {
        // Closes the alarm channel for the whole session; alarmType and inputNumber go only into
        // the result and the log.
        HikClient.CloseAlarmChan_V30((int)sessionId);
        var elapsedTime = new TaskExecuteResult(watch.Elapsed);

        return new StopListenResult(deviceInfo, alarmType, inputNumber, elapsedTime);
      }
      catch (Exception ex)
      {
        _logger.Error("{0}, alarmType: {1}, inputNumber:{2}, sessionId: {3}, Message:{4}",
                      deviceInfo, alarmType, inputNumber, sessionId, ex.Message);
        _logger.Error(ex.StackTrace);
        var elapsedTime = new TaskExecuteResult(watch.Elapsed, ex.Message);
        return new StopListenResult(deviceInfo, alarmType, inputNumber, elapsedTime);
      }
      finally
      {
        watch.Stop();
      }
    }

    #endregion BaseDeviceAlarm Overriden

    #region Implementation SdkWrapper.Hik.FMsgCallBack delegate

    /// <summary>
    /// Runs for every SDK notification. Any exception, including a too-short buffer reported by
    /// GetStructure, is logged and swallowed, so nothing propagates back to the SDK.
    /// </summary>
    private void MessageCallBack(HikAlarmCommands hikAlarmCommand, ref NetDvrAlarmer dvrAlarmer, IntPtr alarmInfoBuf,
                                 uint bufLen, IntPtr pUser)
    {
      int loginId = dvrAlarmer.lUserID;

      // НЕ зарегистрированные пользователем уведомления игнорируем
      if (!_alarmHolder.IsRegister(new SessionAutorization.HikSessionId(loginId)))
      {
        return;
      }

      try
      {
        switch (hikAlarmCommand)
        {
          case HikAlarmCommands.COMM_ALARM_V30:
            // Only V30 alarm notifications are decoded; other commands and other alarm types pass
            // through with no effect.
            NetDvrAlarmInfoV30 alarmInfo = GetStructure<NetDvrAlarmInfoV30>(alarmInfoBuf, bufLen);

            switch (alarmInfo.dwAlarmType)
            {
              case HikAlarmTypes.COMM_VIDEO_MOTION:
                // The lock covers a notification's whole update of the motion timers, so it cannot
                // interleave with the removal done by TimerOnMotionDetectionElapsed.
                lock (_motionLockObj)
                {
                  RaiseSourceDetectionEvent(loginId, alarmInfo);
                }
                break;
              case HikAlarmTypes.COMM_ALARM_INPUT:
                lock (_alarmInputLockObj)
                {
                  RaiseSourceInputNumberEvent(loginId, alarmInfo);
                }
                break;
            }
          break;
        }
      }
      catch (Exception ex)
      {
        _logger.Error(ex.Message);
        _logger.Error(ex.StackTrace);
      }
    }

    #region Raise Event Methods

    /// <summary>
    /// Raises a start event for each newly active channel and restarts the timer of channels
    /// already active. byChannel holds one flag per channel, zero-based. Flags set at indexes 0 and
    /// 2 give detectors 1 and 3. The converter then maps these to device channel numbers, which
    /// serve as the dictionary keys and appear in the events.
    /// </summary>
    private void RaiseSourceDetectionEvent(int loginId, NetDvrAlarmInfoV30 alarmInfo)
    {
      // A null key means no detection alarm is registered for this session, so nothing is raised.
      IAlarmKey key = _alarmHolder.GetKey(new SessionAutorization.HikSessionId(loginId), AlarmType.Detection);
      if (key == null)
      {
        return;
      }

      var channelNumbers = new List<int>();

      for (int i = 0; i < alarmInfo.byChannel.Length; i++)
      {
        if (alarmInfo.byChannel[i] > 0)
        {
          channelNumbers.Add(i + 1);
        }
      }

      foreach (int detectorNumber in channelNumbers)
      {
        // Looks the key up by Equals over the existing keys, so a key equal to the registered one
        // reuses its timers.
        IAlarmKey alarmKey = _motionDetectDict.Select(pair => pair.Key).FirstOrDefault(k => k.Equals(key));
        if (alarmKey == null)
        {
          alarmKey = key;
          // First active channel for this key: the dictionary is created, the timer started and a
          // start event raised.
          Timer timer = new Timer() { Interval = TimeoutInterval };
          timer.Elapsed += TimerOnMotionDetectionElapsed;
          timer.Start();
          _motionDetectDict.AddOrUpdate(alarmKey,
                                        new Dictionary<int, Timer>(),
                                        (alarmKey1, timers) => new Dictionary<int, Timer>());
          int channelNumber = _channelConverter.ToDeviceChannelNumber(alarmKey.DeviceInfo.Guid, detectorNumber);
          _motionDetectDict[alarmKey].Add(channelNumber, timer);
          var eventDeviceAlarm = new EventDeviceAlarm(alarmKey.DeviceInfo.Guid, AlarmType.Detection, true, channelNumber);
          OnChannelAlarm(eventDeviceAlarm);
        }
        else
        {
          int channelNumber = _channelConverter.ToDeviceChannelNumber(alarmKey.DeviceInfo.Guid, detectorNumber);
          Dictionary<int, Timer> timerDictionary = _motionDetectDict[alarmKey];
          if (timerDictionary.ContainsKey(channelNumber))
          {
            // Stop then Start restarts the countdown, so the end event comes TimeoutInterval after
            // the latest notification; notifications at 0 ms and 2000 ms end the alarm at about
            // 5000 ms.
            timerDictionary[channelNumber].Stop();
            timerDictionary[channelNumber].Start();
          }
          else
          {
            Timer timer = new Timer() { Interval = TimeoutInterval };
            timer.Elapsed += TimerOnMotionDetectionElapsed;
            timer.Start();
            timerDictionary.Add(channelNumber, timer);
            var eventDeviceAlarm = new EventDeviceAlarm(alarmKey.DeviceInfo.Guid, AlarmType.Detection, true, channelNumber);
            OnChannelAlarm(eventDeviceAlarm);
          }
        }
      }
    }

    /// <summary>
    /// Uses the same start-and-restart scheme as motion detection, but for a single alarm input.
    /// The SDK input number is zero-based, so 0 becomes input 1.
    /// </summary>
    private void RaiseSourceInputNumberEvent(int loginId, NetDvrAlarmInfoV30 alarmInfo)
    {
      IAlarmKey key = _alarmHolder.GetKey(new SessionAutorization.HikSessionId(loginId),
                                          AlarmType.InputCondition);
      if (key == null)
      {
        return;
      }

      int inputNumber = (int)alarmInfo.dwAlarmInputNumber + 1;
      IAlarmKey alarmKey = _alarmInputDict.Select(pair => pair.Key).FirstOrDefault(k => k.Equals(key));
      if (alarmKey == null)
      {
        alarmKey = key;
        _alarmInputDict.AddOrUpdate(alarmKey,
                                    new Dictionary<int, Timer>(),
                                    (alarmKey1, timers) => new Dictionary<int, Timer>());
      }
      if (!_alarmInputDict[alarmKey].ContainsKey(inputNumber))
      {
        // The new timer is not started here; the Stop and Start below start it, the same path that
        // restarts an existing timer.
        Timer timer = new Timer() { Interval = TimeoutInterval };
        timer.Elapsed += TimerOnAlarmInputElapsed;
        _alarmInputDict[alarmKey].Add(inputNumber, timer);
        var eventDeviceAlarm = new EventDeviceAlarm(alarmKey.DeviceInfo.Guid, AlarmType.InputCondition, true, inputNumber);
        OnDeviceAlarmInput(eventDeviceAlarm);
      }

      _alarmInputDict[alarmKey][inputNumber].Stop();
      _alarmInputDict[alarmKey][inputNumber].Start();
    }

    /// <summary>
    /// Raises the end event for the input whose timer fired. It searches every key's dictionary for
    /// the sender. When nothing matches, FirstOrDefault on KeyValuePair yields a default pair whose
    /// Value is null, which is why the match is checked by Value. After the timer is removed, the
    /// key's dictionary is dropped once it is empty.
    /// </summary>
    private void TimerOnAlarmInputElapsed(object sender, ElapsedEventArgs args)
    {
      try
      {
        var timer = sender as Timer;
        if (timer == null)
        {
          return;
        }

        IAlarmKey alarmKey = null;

        foreach (var pair in _alarmInputDict)
        {
          try
          {
            var inputTimer = pair.Value.FirstOrDefault(p => p.Value == timer);
            if (inputTimer.Value != timer)
            {
              continue;
            }
            alarmKey = pair.Key;
            var eventDeviceAlarm = new EventDeviceAlarm(alarmKey.DeviceInfo.Guid, AlarmType.InputCondition, false, inputTimer.Key);
            OnDeviceAlarmInput(eventDeviceAlarm);
            // Stopping and closing release the timer, which would otherwise keep firing because
            // System.Timers.Timer has AutoReset true by default.
            timer.Stop();
            timer.Close();
            lock (_alarmInputLockObj)
            {
              _alarmInputDict[pair.Key].Remove(inputTimer.Key);
            }
            break;
          }
          catch (Exception ex)
          {
            _logger.Error(ex);
            return;
          }
        }
        if (alarmKey == null)
        {
          return;
        }
        lock (_alarmInputLockObj)
        {
          if (_alarmInputDict[alarmKey].Count == 0)
          {
            Dictionary<int, Timer> dictionary;
            _alarmInputDict.TryRemove(alarmKey, out dictionary);
          }
        }
      }
    
      catch (Exception ex)
      {
        _logger.Error(ex.Message);
        _logger.Error(ex.StackTrace);
      }
    }

    /// <summary>
    /// Motion counterpart of TimerOnAlarmInputElapsed. Projecting each match into Kvp makes a miss
    /// come back as null rather than as a default pair.
    /// </summary>
    private void TimerOnMotionDetectionElapsed(object sender, ElapsedEventArgs args)
    {
      IAlarmKey alarmKey = null;
      int detectorNumber = 0;
      var timer = sender as Timer;
      if (timer == null)
      {
        return;
      }
      try
      {
        foreach (var pair in _motionDetectDict)
        {
          Dictionary<int, Timer> dict = pair.Value;
          var kvp = dict.Where(pair1 => pair1.Value == timer).Select(p => new Kvp<int, Timer>(p.Key, p.Value)).FirstOrDefault();
          if (kvp != null)
          {
            alarmKey = pair.Key;
            detectorNumber = kvp.Key;
          }
        }
        if (alarmKey == null)
        {
          return;
        }

        // detectorNumber holds the dictionary key, which is already the converted device channel
        // number, so the end event names the same channel as the start event.
        var eventDeviceAlarm = new EventDeviceAlarm(alarmKey.DeviceInfo.Guid, AlarmType.Detection, false, detectorNumber);
        OnChannelAlarm(eventDeviceAlarm);

        timer.Stop();
        timer.Close();
        // Removal and the empty check share one lock with RaiseSourceDetectionEvent, so a
        // notification cannot add a channel between them.
        lock (_motionLockObj)
        {
          _motionDetectDict[alarmKey].Remove(detectorNumber);
          if (_motionDetectDict[alarmKey].Count == 0)
          {
            Dictionary<int, Timer> dictionary;
            _motionDetectDict.TryRemove(alarmKey, out dictionary);
          }
        }
      }
      catch (Exception ex)
      {
        _logger.Error(ex);
      }
    }

    #endregion Raise Event Methods

    /// <summary>
    /// Copies the native buffer into a managed struct after checking that bufSize covers the
    /// struct's marshalled size; a shorter buffer throws, and MessageCallBack logs the exception.
    /// </summary>
    private TStruct GetStructure<TStruct>(IntPtr buf, uint bufSize) where TStruct : struct
    {
      int structSize = Marshal.SizeOf(typeof (TStruct));
      if (bufSize < structSize)
      {
        throw new InvalidOperationException(PluginResource.HikVisionDeviceAlarm_SizeReceivedDataLessThanSizeOf);
      }

      return (TStruct) Marshal.PtrToStructure(buf, typeof (TStruct));
    }

    #endregion Implementation  SdkWrapper.Hik.FMsgCallBack delegate
  }
}
