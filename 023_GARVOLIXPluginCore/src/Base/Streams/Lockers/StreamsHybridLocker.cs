/*
 * Builds a StreamsLockerKey from the device and stream info and passes it, the token and isEnter
 * on to BaseHybridLocker.
 */
using System.Threading;
using GARVOLIX.PluginCore.Base.Lockers;
using GARVOLIX.PluginCore.Info;

namespace GARVOLIX.PluginCore.Base.Streams.Lockers
{
  internal class StreamsHybridLocker : BaseHybridLocker<StreamsLockerKey>
  {
    /// <param name="deviceInfo"></param>
    /// <param name="streamInfo"></param>
    /// <param name="token"></param>
    /// <param name="isEnter"></param>
    public StreamsHybridLocker(DeviceInfo deviceInfo, StreamInfo streamInfo, CancellationToken token, bool isEnter = false)
      : base(new StreamsLockerKey(deviceInfo, streamInfo), token, isEnter)
    {
    }
  }
}
