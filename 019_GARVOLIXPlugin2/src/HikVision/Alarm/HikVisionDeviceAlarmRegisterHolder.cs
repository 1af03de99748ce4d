/*
 * Binds the generic session-keyed alarm registration holder to HikVision sessions under the
 * plugin's holder interface.
 */
using GARVOLIX.PluginCore.Base.Alarm;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;

namespace GARVOLIX.Plugin2.HikVision.Alarm
{
  class HikVisionDeviceAlarmRegisterHolder : BaseDeviceAlarmRegisterHolder<HikSessionId>
                                             , IHikVisionDeviceAlarmRegisterHolder
  {
  }
}
