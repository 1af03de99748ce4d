/*
 * Static helpers that read servers, devices and channels and derive counts from them. Device lists
 * are fetched per server by ServerId, while channel lookup and channel filtering go through the
 * shared ISystemPerimeters instance. Removal is the only write, sent through the device facade
 * that ProcessManager builds for its main server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.Device;


namespace GARVOLIX.Client.Perimeter
{
    public class clPerimeter : clObject
    {
        private static readonly ISystemPerimeters _systemPerimeters = SystemPerimeters.Instance;

        public static List<clConfigServer> GetServers()
        {
            return clConfigServer.GetAllWithDevice();
        }
        public static List<clDevice> GetDevices(clConfigServer server)
        {
            if (server == null)
            {
                return new List<clDevice>();
            }
            return clDevice.GetAllFromPerimeter(server.ServerId);
        }

        public static List<clDevice> GetDevices(string serverId)
        {
            if (string.IsNullOrWhiteSpace(serverId))
                return new List<clDevice>();

            return clDevice.GetAllFromPerimeter(serverId);
        }

        /// <summary>
        /// server must not be null, as its ServerId is read directly; null comes back when no
        /// channel with that Guid exists on that server.
        /// </summary>
        public static clChannel GetChannelByGuid(clConfigServer server, Guid channelGuid )
        {
            var mChannel = _systemPerimeters.GetChannel(server.ServerId, channelGuid);
            if (mChannel != null)
            {
                return new clChannel(mChannel);
            }

            return null;
        }

        public static bool HasChannel(clConfigServer server, List<Guid> channels)
        {
            return _systemPerimeters.HasChannel(server.ServerId, channels);
        }

        public static List<clDevice> GetDevicesForChannels(clConfigServer server, List<Guid> channels)
        {
            // Keeps devices whose Server equals the marshal of the given server and which own at
            // least one channel listed in channels; an empty list therefore yields no devices.
            return _systemPerimeters.GetDevices()
                .Where(mDevice => mDevice.Server.Equals(server.CreateMarshal()))
                .Where(dev => dev.Channels.Any(ch => channels.Contains(ch.Guid)))
                .Select(mDervice => new clDevice(mDervice))
                .ToList();
        }

        public static void Remove(List<clDevice> devices)
        {
            // No ServerMetadata is passed, so ProcessManager uses the main server and throws if
            // none has been set.
            var mDevices = devices.Select(dev => dev.CreateMarshal()).ToList();
            ProcessManager.GetDeviceFacade().RemoveDevices(mDevices);
        }

        public static int GetCamerasCount(clConfigServer server)
        {
            if (server == null) return 0;

            // Cameras are devices with exactly one channel: 5 devices, 3 of them single-channel,
            // give 3 here and 2 from GetCVrCount.
            return GetDevices(server).Count(x => x.Channels.Count == 1);
        }

        public static int GetCVrCount(clConfigServer server)
        {
            if (server == null) return 0;

            var devices = GetDevices(server);
            // Devices with zero channels land in this count too.
            return devices.Count - devices.Count(x => x.Channels.Count == 1);
        }

        public static int GetChannelsCount()
        {
            var servers = GetServers();
            int channelsCnt = 0;
            // Sums channel counts over all servers, fetching each server's device list afresh.
            servers.ForEach(s => GetDevices(s).ForEach(d => { channelsCnt += d.Channels.Count; }));
            return channelsCnt;
        }
    }
}
