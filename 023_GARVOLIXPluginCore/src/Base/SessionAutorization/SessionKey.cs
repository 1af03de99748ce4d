/*
 * Identifies a session by device and optional stream. Equality compares the stream, treating null
 * as its own value, and the device's Guid, Ip, Port and AutorizationInfo.
 */
using System;
using GARVOLIX.PluginCore.Helpers;
using GARVOLIX.PluginCore.Info;

namespace GARVOLIX.PluginCore.Base.SessionAutorization
{
    [Serializable]
    public sealed class SessionKey : ISessionKey
    {
        public DeviceInfo DeviceInfo { get; private set; }
        public StreamInfo StreamInfo { get; private set; }

        public SessionKey(DeviceInfo deviceInfo, StreamInfo streamInfo)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(deviceInfo, "deviceInfo is null");
            DeviceInfo = deviceInfo;
            StreamInfo = streamInfo;
        }
        public override bool Equals(object obj)
        {
            var key = obj as ISessionKey;
            // A null StreamInfo equals only another null StreamInfo, so device-only keys never
            // match keys that carry a stream.
            return key != null && (StreamInfo == null ? key.StreamInfo == null : StreamInfo.Equals(key.StreamInfo)) && DeviceInfo.Guid == key.DeviceInfo.Guid && DeviceInfo.Ip.Equals(key.DeviceInfo.Ip) && DeviceInfo.Port.Equals(key.DeviceInfo.Port) && DeviceInfo.AutorizationInfo.Equals(key.DeviceInfo.AutorizationInfo);
        }

        public override int GetHashCode()
        {
            // Only the Guid is hashed, so keys that share a Guid but differ in address collide yet
            // compare unequal, which stays consistent with Equals.
            return DeviceInfo.Guid.GetHashCode() ^ GetType().GetHashCode();
        }
    }
}
