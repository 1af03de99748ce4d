/*
 * Answers lookups over the alarm registrations held by the base class, each an alarm key paired
 * with an int value. Every query matches the key's device IP case-insensitively, plus a serial
 * number, alarm type or port. The class only reads the shared collection; it never adds or removes
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.PluginCore.Base.Alarm;
using GARVOLIX.PluginCore.Generics;
using GARVOLIX.PluginCore.Results.Alarm.Enum;

namespace GARVOLIX.Plugin3.Sunell.Alarm {
  internal class SunellDeviceAlarmRegisterHolder : BaseDeviceAlarmRegisterHolder<int>, ISunellDeviceAlarmRegisterHolder {
    #region Implementation of IAlarmRegisterHolder

    public bool IsRegister(string ip, string serialNumber) {
      // IP and serial number compare with OrdinalIgnoreCase, so "Cam01" and "cam01" are the same
      // device, and any alarm type matches.
      return _collection.Any(pair => string.Equals(pair.Key.DeviceInfo.Ip, ip, StringComparison.OrdinalIgnoreCase)
        && string.Equals(pair.Key.DeviceInfo.SerialNumber, serialNumber, StringComparison.OrdinalIgnoreCase));
    }

    public bool IsRegister(string ip, string serialNumber, AlarmType type) {
      return _collection.Any(pair => string.Equals(pair.Key.DeviceInfo.Ip, ip, StringComparison.OrdinalIgnoreCase)
        && string.Equals(pair.Key.DeviceInfo.SerialNumber, serialNumber, StringComparison.OrdinalIgnoreCase)
        && pair.Key.Type == type);
    }

    public IAlarmKey GetKey(string ip, string serialNumber, AlarmType type) {
      var target = _collection.Where(pair => string.Equals(pair.Key.DeviceInfo.Ip, ip, StringComparison.OrdinalIgnoreCase)
                                            && string.Equals(pair.Key.DeviceInfo.SerialNumber, serialNumber, StringComparison.OrdinalIgnoreCase) && pair.Key.Type == type)
                              .Select(pair => new GenericSimpleDictionaryEntry<IAlarmKey, int>(pair.Key, pair.Value))
                              .FirstOrDefault();
      // FirstOrDefault yields null when no registration matches all three fields, and that null is
      // returned rather than thrown.
      if (target == null) {
        return null;
      }

      return target.Key;
    }

    public IEnumerable<IAlarmKey> GetKeysByValue(string ip, ushort port) {
      // Filters by IP and port, not by the stored value, and returns a list built now, so later
      // changes to the collection don't alter it.
      var target = _collection.Where(pair => string.Equals(pair.Key.DeviceInfo.Ip, ip, StringComparison.OrdinalIgnoreCase)
                                             && pair.Key.DeviceInfo.Port == port)
                              .Select(pair => new GenericSimpleDictionaryEntry<IAlarmKey, int>(pair.Key, pair.Value)).ToList();
      return target.Select(pair => pair.Key).ToList();
    }

    #endregion
  }
}
