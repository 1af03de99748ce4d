/*
 * Two sealed SessionInfo subtypes tell a session start from a session stop; each adds no state and
 * only forwards its device and optional stream to the base constructor.
 */
using GARVOLIX.PluginCore.Info;

namespace GARVOLIX.PluginCore.Base.SessionAutorization.Info
{
    public sealed class StartSessionInfo : SessionInfo
    {
        public StartSessionInfo(DeviceInfo deviceInfo, StreamInfo streamInfo = null) : base(deviceInfo, streamInfo)
        {
        }
    }

    public sealed class StopSessionInfo : SessionInfo
    {
        public StopSessionInfo(DeviceInfo deviceInfo, StreamInfo streamInfo = null) : base(deviceInfo, streamInfo)
        {
        }
    }
}
