/*
 * Immutable pair of a device description and an optional stream description; StreamInfo stays null
 * when only a device is given.
 */
using GARVOLIX.PluginCore.Info;

namespace GARVOLIX.PluginCore.Base.SessionAutorization.Info
{
    public class SessionInfo
    {
        public DeviceInfo DeviceInfo { get; private set; }
        public StreamInfo StreamInfo { get; private set; }


        public SessionInfo(DeviceInfo deviceInfo, StreamInfo streamInfo = null)
        {
            DeviceInfo = deviceInfo;
            StreamInfo = streamInfo;
        }

    }
}
