/*
 * Tracks which device alarms are being listened to and turns raw device alarm reports into
 * deduplicated start and stop events. The register holder maps each key of device, alarm type and
 * input number to a session id. StartListenAsync and StopListenAsync update that map under one
 * lock. They call the derived StartListenInternal or StopListenInternal only when a session gains
 * its first key or loses its last. Derived classes report alarms through OnChannelAlarm and
 * OnDeviceAlarmInput, which FireEvent filters per device and number before invoking the callbacks
 * stored by SubscribeAlarmListen.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using GARVOLIX.PluginCore.Base.Alarm.Results;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Info.Connect;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.Alarm.Actions;
using GARVOLIX.PluginCore.Results.Alarm.Enum;

namespace GARVOLIX.PluginCore.Base.Alarm
{
	public abstract class BaseDeviceAlarm<TH, T> : IBaseDeviceAlarm<T>
		where TH : IBaseDeviceAlarmRegisterHolder<T>
	{
		protected static Logger _logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Last event seen per device GUID and per number: one map for motion detection and one for
		/// alarm inputs. FireEvent locks whichever map it is given.
		/// </summary>
		private readonly Dictionary<Guid, Dictionary<int, EventDeviceAlarm>> _motionDetectionSequenceDictionary = new Dictionary<Guid, Dictionary<int, EventDeviceAlarm>>();
		private readonly Dictionary<Guid, Dictionary<int, EventDeviceAlarm>> _alarmInputSequenceDictionary = new Dictionary<Guid, Dictionary<int, EventDeviceAlarm>>();

		/// <summary>
		/// A repeated active event at least this long after the stored one counts as a new alarm
		/// occurrence.
		/// </summary>
		private readonly TimeSpan _dateTimeInterval = TimeSpan.FromMinutes(1);
		/// <summary>
		/// The synthetic stop emitted before such a repeat is dated this much earlier than the new
		/// start, so it sorts before it.
		/// </summary>
		private readonly TimeSpan _stopShift = TimeSpan.FromMilliseconds(1);

		/// <summary>
		/// Lets Initialization run InitializationInternal once; later calls return at once.
		/// </summary>
		private volatile bool _isInitialization;
		private volatile bool _isDisposed;

		/// <summary>
		/// Serializes registration changes in start, stop and per-device disposal, so a
		/// session-usage check happens together with the holder update it depends on.
		/// </summary>
		private readonly object _listenLock = new object();
		protected readonly TH _alarmHolder;
		protected Action<EventDeviceAlarm> _alarmAction;
		protected Action<EventDeviceError> _alarmError;

		protected BaseDeviceAlarm(TH alarmHolder)
		{
			_alarmHolder = alarmHolder;
		}

		public void Initialization()
		{
			if (_isInitialization)
				return;

			_isInitialization = true;
			InitializationInternal();
		}

		public Task<IStartListenResult> StartListenAsync(DeviceInfo deviceInfo, AlarmType alarmType, int inputNumber, T sessionId, CancellationToken token)
		{
			ExceptionHelper.ThrowIfArgumentIsNull(deviceInfo, "deviceInfo is null");
			ExceptionHelper.ThrowIfArgumentIsNull(sessionId, "sessionId is null");
			var alarmKey = new AlarmKey(deviceInfo, alarmType, inputNumber);

			// An already registered key returns success at once with zero elapsed time. No work is
			// scheduled, and the session id stored for that key stays unchanged.
			if (_alarmHolder.IsRegister(alarmKey))
			{
				var preExecuteResult = new TaskExecuteResult(TimeSpan.Zero);
				IStartListenResult preResult = new StartListenResult(deviceInfo, alarmType, inputNumber, preExecuteResult);
				return preResult.InTask();
			}

			// If the token is already cancelled when scheduling, the returned task is cancelled
			// rather than carrying a result. Cancellation seen inside the lock becomes an error
			// result through the catch below.
			var task = Task<IStartListenResult>.Factory.StartNew(() =>
			{
				var stopwatch = new Stopwatch();
				stopwatch.Start();

				try
				{
					lock (_listenLock)
					{
						token.ThrowIfCancellationRequested();

						// Checked before AddOrUpdate, because after the add the session would
						// always count as registered and StartListenInternal would never run. A
						// session that already owns a key, say for another input, only gains the
						// new key.
						var actuallyRegister = _alarmHolder.IsRegister(sessionId);
						_alarmHolder.AddOrUpdate(alarmKey, sessionId);

						if (!actuallyRegister)
						{
							return StartListenInternal(deviceInfo, alarmType, inputNumber, sessionId);
						}
					}

					var taskExecuteResult = new TaskExecuteResult(stopwatch.Elapsed);
					IStartListenResult result = new StartListenResult(deviceInfo, alarmType, inputNumber, taskExecuteResult);
					return result;
				}
				catch (Exception e)
				{
					// Failures, including those from StartListenInternal, are logged and returned
					// as a result carrying the message instead of faulting the task. The key added
					// above stays in the holder.
					_logger.Error("{0}, alarmType: {1}. Message:{2}", deviceInfo, alarmType, e.Message);
					_logger.Error(e.StackTrace);
					var taskExecuteResult = new TaskExecuteResult(stopwatch.Elapsed, e.Message);
					IStartListenResult result = new StartListenResult(deviceInfo, alarmType, inputNumber, taskExecuteResult);
					return result;
				}
				finally
				{
					stopwatch.Stop();
				}
			}, token);

			return task;
		}

		public Task<IStopListenResult> StopListenAsync(DeviceInfo deviceInfo, AlarmType alarmType, int inputNumber, CancellationToken token)
		{
			ExceptionHelper.ThrowIfArgumentIsNull(deviceInfo, "deviceInfo is null");
			var alarmKey = new AlarmKey(deviceInfo, alarmType, inputNumber);

			// Stopping an unknown key still pushes inactive events for both alarm types through
			// FireEvent, then reports the not-exist message with the device address.
			if (!_alarmHolder.IsRegister(alarmKey))
			{
				RaiseStopEvents(alarmKey);

				var message = string.Format(PluginCoreResources.BaseDeviceAlarm_StopError_AlarmNotExist, deviceInfo.Ip, deviceInfo.Port);
				var preExecuteResult = new TaskExecuteResult(TimeSpan.Zero, message);
				IStopListenResult preResult = new StopListenResult(deviceInfo, alarmType, inputNumber, preExecuteResult);
				return preResult.InTask();
			}

			var task = Task<IStopListenResult>.Factory.StartNew(() =>
			{
				var stopwatch = new Stopwatch();
				stopwatch.Start();

				try
				{
					lock (_listenLock)
					{
						token.ThrowIfCancellationRequested();
						var sessionId = _alarmHolder.GetValueByKey(alarmKey);
						// Removing the key before IsRegister(sessionId) makes that check count
						// only the remaining keys. With keys A and B on session S, stopping A
						// leaves S in use and skips StopListenInternal; stopping B then calls it.
						_alarmHolder.RemoveByKey(alarmKey);
						RaiseStopEvents(alarmKey);

						if (!_alarmHolder.IsRegister(sessionId))
						{
							return StopListenInternal(deviceInfo, alarmType, inputNumber, sessionId);
						}
					}

					var executeResult = new TaskExecuteResult(TimeSpan.Zero);
					IStopListenResult result = new StopListenResult(deviceInfo, alarmType, inputNumber, executeResult);
					return result;
				}
				catch (Exception e)
				{
					_logger.Error("{0}, alarmType: {1}. Message:{2}", deviceInfo, alarmType, e.Message);
					_logger.Error(e.StackTrace);
					var taskExecuteResult = new TaskExecuteResult(stopwatch.Elapsed, e.Message);
					IStopListenResult result = new StopListenResult(deviceInfo, alarmType, inputNumber, taskExecuteResult);
					return result;
				}
				finally
				{
					stopwatch.Stop();
				}
			}, token);

			return task;
		}

		/// <summary>
		/// Stores both callbacks, then passes them to the derived hook, and completes synchronously
		/// with true. Events fired before this are still recorded in the sequence maps but reach no
		/// one.
		/// </summary>
		public Task<bool> SubscribeAlarmListen(Action<EventDeviceAlarm> alarmAction, Action<EventDeviceError> alarmError, CancellationToken token)
		{
			_alarmAction = alarmAction;
			_alarmError = alarmError;
			SubscribeAlarmListenInternal(alarmAction, alarmError);
			return true.InTask();
		}

		protected abstract int VendorId { get; }
		protected abstract void InitializationInternal();

		protected abstract IStartListenResult StartListenInternal(DeviceInfo deviceInfo, AlarmType alarmType, int inputNumber, T sessionId);
		protected abstract IStopListenResult StopListenInternal(DeviceInfo deviceInfo, AlarmType alarmType, int inputNumber, T sessionId);
		protected virtual void SubscribeAlarmListenInternal(Action<EventDeviceAlarm> alarmAction, Action<EventDeviceError> alarmError)
		{
		}

		/// <summary>
		/// Only drops the device's registrations under the lock; it neither calls
		/// StopListenInternal nor raises stop events. GetKeys returns a copied list, so removing
		/// entries inside the loop does not disturb the enumeration.
		/// </summary>
		public Task<bool> DisposeDeviceAsync(DisposeDeviceInfo disposeInfo, CancellationToken token)
		{
			var task = Task<bool>.Factory.StartNew(() =>
				{
					lock (_listenLock)
					{
						token.ThrowIfCancellationRequested();
						var keys = _alarmHolder.GetKeys(disposeInfo.DeviceInfo.Guid);

						foreach (var key in keys)
						{
							_alarmHolder.RemoveByKey(key);
						}
					}

					return true;
				}, token);

			return task;
		}

		public bool IsListenDevice(DeviceInfo deviceInfo)
		{
			var keys = _alarmHolder.GetKeys(deviceInfo.Guid);
			return keys.Any();
		}

		public void AutoCloseSessionId(T sessionId)
		{
			// ToList snapshots the keys because they are removed below and then iterated again for
			// the notifications.
			var keys = _alarmHolder.GetKeysByValue(sessionId).ToList();

			foreach (var key in keys)
			{
				_alarmHolder.RemoveByKey(key);
			}

			// Copied to a local so the callback used cannot change between the null check and the
			// calls. StopListenInternal and the error report both run once per removed key, and
			// only when an error callback is subscribed.
			var alarmError = _alarmError;
			if (alarmError != null)
			{
				foreach (var key in keys)
				{
					StopListenInternal(key.DeviceInfo, key.Type, key.InputNumber, sessionId);
					alarmError(new EventDeviceError(key.DeviceInfo.Guid, key.Type, key.InputNumber));
				}
			}
	}

		protected virtual void DisposeInternal()
		{
		}

		protected virtual void OnChannelAlarm(EventDeviceAlarm args)
		{
			// RaiseStopEvents depends on this method accepting SourceDetection; any other type
			// throws.
			if (args.AlarmType != AlarmType.SourceDetection)
			{
				throw new Exception(PluginCoreResources.RaiseInvalidAlarmType);
			}

			FireEvent(args, _motionDetectionSequenceDictionary);
		}

		protected virtual void OnDeviceAlarmInput(EventDeviceAlarm args)
		{
			if (args.AlarmType != AlarmType.SourceInputNumber)
			{
				throw new Exception(PluginCoreResources.RaiseInvalidAlarmType);
			}

			FireEvent(args, _alarmInputSequenceDictionary);
		}

		private void FireEvent(EventDeviceAlarm args, Dictionary<Guid, Dictionary<int, EventDeviceAlarm>> dict)
		{
			lock (dict)
			{
			// Scans for an existing entry for the device; a device seen for the first time gets an
			// empty per-number map.
			var key = dict.Select(pair => pair.Key).FirstOrDefault(guid => guid.Equals(args.DeviceGuid));
			if (key == Guid.Empty)
			{
				dict.Add(args.DeviceGuid, new Dictionary<int, EventDeviceAlarm>());
				key = args.DeviceGuid;
			}

			// The first event for a number is always stored. If it is inactive it is not raised,
			// so no stop is reported for an alarm never seen active.
			if (!dict[key].ContainsKey(args.Number))
			{
				dict[key].Add(args.Number, args);

				if (args.IsActive == false)
				{
					return;
				}
			}
			else
			{
				// An event with the same state as the stored one is dropped without updating the
				// stored copy, unless it is active and a minute has passed. Example: active at t=0
				// s is raised; active at t=30 s is dropped; active at t=65 s raises an inactive
				// event dated 64.999 s, then the new active one.
				if (dict[key][args.Number].IsActive == args.IsActive)
				{
					if (args.Date - dict[key][args.Number].Date >= _dateTimeInterval && args.IsActive)
					{
						RaiseAlarmEvent(new EventDeviceAlarm(key, args.AlarmType, !args.IsActive, args.Number, args.Date - _stopShift));
					}
					else
					{
						return;
					}
				}

				// A changed state, or a restarted active alarm, replaces the stored event before
				// it is raised.
				dict[key][args.Number] = args;
			}

			RaiseAlarmEvent(args);
			}
		}

		private void RaiseAlarmEvent(EventDeviceAlarm args)
		{
			var alarmAction = _alarmAction;
			if (alarmAction != null)
			{
				alarmAction(args);
			}
		}

		/// <summary>
		/// Both events carry the key's input number whatever its alarm type. They pass through
		/// FireEvent, so each is raised only where the stored state for that device and number was
		/// active.
		/// </summary>
		private void RaiseStopEvents(AlarmKey alarmKey)
		{
			OnChannelAlarm(new EventDeviceAlarm(alarmKey.DeviceInfo.Guid, AlarmType.SourceDetection, false, alarmKey.InputNumber, DateTime.Now));
			OnDeviceAlarmInput(new EventDeviceAlarm(alarmKey.DeviceInfo.Guid, AlarmType.SourceInputNumber, false, alarmKey.InputNumber, DateTime.Now));
		}

		/// <summary>
		/// Starts one DisposeDeviceAsync per registered key, so a device with several keys gets
		/// several tasks, and waits up to 10 seconds. A timeout or task failure is logged at most,
		/// and DisposeInternal still runs.
		/// </summary>
		public void Dispose()
		{
			if (_isDisposed)
				return;

			_isDisposed = true;

			try
			{
				var tasks = new List<Task>();
				var keys = _alarmHolder.GetAllKeys();

				foreach (var key in keys)
				{
					var disposeInfo = new DisposeDeviceInfo(key.DeviceInfo);
					var task = DisposeDeviceAsync(disposeInfo, CancellationToken.None);
					tasks.Add(task);
				}

				Task.WaitAll(tasks.ToArray(), millisecondsTimeout: 10000);
			}
			catch (Exception e)
			{
				_logger.Error(e.Message);
				_logger.Error(e.StackTrace);
			}

			DisposeInternal();
		}
	}
}
