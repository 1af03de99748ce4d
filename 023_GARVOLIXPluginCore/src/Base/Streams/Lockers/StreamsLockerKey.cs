/*
 * Lock key for a device and stream pair. Both parts must be non-null when it is built, and two
 * keys match through ILockerKey.Equals only when both their device info and their stream info are
 * equal.
 */
using System;
using GARVOLIX.PluginCore.Base.Lockers;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info;

namespace GARVOLIX.PluginCore.Base.Streams.Lockers
{
  internal class StreamsLockerKey : ILockerKey
  {
    /// <param name="deviceInfo"></param>
    /// <param name="streamInfo"></param>
    public StreamsLockerKey(DeviceInfo deviceInfo, StreamInfo streamInfo)
    {
      ExceptionHelper.ThrowIfArgumentIsNull(deviceInfo, "SessionLockerKey deviceInfo is null");
      ExceptionHelper.ThrowIfArgumentIsNull(streamInfo, "SessionLockerKey streamInfo is null");
      _deviceInfo = deviceInfo;
      _streamInfo = streamInfo;
    }

    #region ILockerKey Members

    /// <param name="key"></param>
    /// <returns></returns>
    bool ILockerKey.Equals(object key)
    {
      // Because the interface member is implemented explicitly, this comparison runs only through
      // an ILockerKey reference; a call through object still uses Object.Equals.
      var lockerKey = key as StreamsLockerKey;
      if (lockerKey == null)
      {
        return false;
      }

      return _deviceInfo.Equals(lockerKey._deviceInfo)
             && _streamInfo.Equals(lockerKey._streamInfo);
    }

    #endregion

    readonly DeviceInfo _deviceInfo;
    readonly StreamInfo _streamInfo;
  }
}
