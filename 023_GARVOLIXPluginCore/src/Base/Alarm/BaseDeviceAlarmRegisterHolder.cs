/*
 * Records which session id owns each alarm key and answers lookups over that map by key, session
 * id, device or alarm type. Each lookup is a linear scan of the concurrent dictionary comparing
 * with Equals. Lookups returning several keys copy their matches into a list, so callers can
 * remove entries while iterating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.PluginCore.Generics;
using GARVOLIX.PluginCore.Results.Alarm.Enum;

namespace GARVOLIX.PluginCore.Base.Alarm
{
	public abstract class BaseDeviceAlarmRegisterHolder<TSID> : GenericSimpleHolder<IAlarmKey, TSID>, IBaseDeviceAlarmRegisterHolder<TSID>
	{
		public void AddOrUpdate(IAlarmKey key, TSID sessionId)
		{
			// SetValue refuses to overwrite an existing key while value replacement is denied,
			// which is the default. The matching entry is therefore removed first and the new
			// session id stored afterwards.
			var alarmKey = _collection
				.Where(pair => pair.Key.Equals(key))
				.Select(pair => new
				{
					Key = pair.Key,
					Value = pair.Value,
				})
				.FirstOrDefault();

			if (alarmKey != null)
				Remove(alarmKey.Key);

			SetValue(key, sessionId);
		}

		public void RemoveByKey(IAlarmKey key)
		{
			Remove(key);
		}

		public bool IsRegister(TSID sessionId)
		{
			var isRegister = _collection.Any(pair => pair.Value.Equals(sessionId));
			return isRegister;
		}

		public bool IsRegister(IAlarmKey alarmKey)
		{
			var isRegister = _collection.Any(pair => pair.Key.Equals(alarmKey));
			return isRegister;
		}

		public IAlarmKey GetKey(TSID sessionId, AlarmType type)
		{
			var alarmKey = _collection
				.Where(pair => pair.Key.Type == type && pair.Value.Equals(sessionId))
				.Select(pair => new
				{
					Key = pair.Key,
					Value = pair.Value,
				})
				.FirstOrDefault();

			// Null when the session owns no key of that alarm type.
			return alarmKey != null ? alarmKey.Key : null;
		}

		public IEnumerable<IAlarmKey> GetKeys(Guid device)
		{
			var keys = _collection
				.Where(pair => pair.Key.DeviceInfo.Guid == device)
				.Select(pair => pair.Key)
				.ToList();

			return keys;
		}

		public IEnumerable<IAlarmKey> GetKeys(Guid device, AlarmType type)
		{
			var keys = _collection
				.Where(pair => pair.Key.DeviceInfo.Guid == device && pair.Key.Type == type)
				.Select(pair => pair.Key)
				.ToList();

			return keys;
		}

		public TSID GetValueByKey(IAlarmKey key)
		{
			// The anonymous wrapper lets the null check tell a missing key apart from one stored
			// with a default session id. A missing key yields default(TSID).
			var alarmKey = _collection
				.Where(pair => pair.Key.Equals(key))
				.Select(pair => new
				{
					Key = pair.Key,
					Value = pair.Value,
				})
				.FirstOrDefault();

			return alarmKey == null ? default(TSID) : alarmKey.Value;
		}

		public IEnumerable<IAlarmKey> GetKeysByValue(TSID value)
		{
			var keys = _collection
				.Where(pair => pair.Value.Equals(value))
				.Select(pair => pair.Key)
				.ToList();

			return keys;
		}

		public IEnumerable<IAlarmKey> GetAllKeys()
		{
			return _collection.Keys;
		}
	}
}
