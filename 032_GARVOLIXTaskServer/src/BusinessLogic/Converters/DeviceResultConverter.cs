/*
 * Turns plugin results into new marshal objects. ToMarshalDevice builds a device from the
 * initialization info and the initialization result. It adds an Onvif block when one is reported.
 * For each channel it adds record settings, pre-record settings and the wanted RTSP streams, and
 * every object gets a fresh Guid and IsCreated. ToMarshalSettings wraps the settings info with the
 * device and channel Guids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.PluginCore.Enums;
using GARVOLIX.PluginCore.Info;
using GARVOLIX.PluginCore.Results.DeviceInformation;
using GARVOLIX.PluginCore.Results.Settings;
using GARVOLIX.TaskServer.BusinessLogic.Devices;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.TaskServer.BusinessLogic.Converters
{
    public static class DeviceResultConverter
    {
        /// <summary>
        /// Vendor is a direct cast of vendorId, so the numeric id must match the MarshalVendor
        /// values. Login and password are copied as given from autorizationInfo.
        /// </summary>
        public static MarshalDevice ToMarshalDevice(this DeviceInformationResult result, MarshalConfigServer server, int vendorId, AutorizationInfo autorizationInfo)
        {
            var initInfo = result.Info.DeviceInfo;

            // When DomainName is null, Name falls back to the Ip and Port joined by a colon.
            // Otherwise the domain name is used for both Name and DomainName.
            var device = new MarshalDevice(server)
            {
                // constructor for base class fields requered
                IsCreated =  true,
                Guid = Guid.NewGuid(),

                DeviceConfigServerGuid = server.Guid,
                AdditionDate = DateTime.Now,
                VendorId = vendorId,
                Vendor = (MarshalVendor) vendorId,
                Name = initInfo.DomainName ?? string.Format("{0}:{1}", initInfo.Ip, initInfo.Port),
                Ip = initInfo.Ip,
                Port = initInfo.Port,
                Login = autorizationInfo.Login,
                Password = autorizationInfo.Password,
                DeviceTypeId = result.InitializationResult.DeviceTypeId,
                SerialNo = result.InitializationResult.SerialNumber,
                AlarmInPortNum = result.InitializationResult.AlarmInPortNum,
                AlarmOutPortNum = result.InitializationResult.AlarmOutPortNum,
                Mac = result.InitializationResult.MacAddress,
                ModelName = result.InitializationResult.ModelName,
                HttpPort = result.InitializationResult.HttpPort,
                RtspPort = result.InitializationResult.RtspPort,
                FirmwareVersion = result.InitializationResult.FirmwareVersion,
                DomainName = initInfo.DomainName
            };

            // The Onvif block is built only when the plugin reported Onvif info. A null service
            // URL is rebuilt by the helper from the device's domain name, IP and port, which are
            // set above.
            if(initInfo.OnvifInfo != null)
            {
                device.Onvif = 
                    new MarshalOnvif
                    {
                        // constructor for base class fields requered
                        IsCreated = true,
                        Guid = Guid.NewGuid(),

                        DeviceGuid = device.Guid,
                        UrlDeviceService = initInfo.OnvifInfo.UrlDeviceService ?? Helpers.OnvifHelper.GetOnvifDeviceServiceUrl(device.DomainName, device.Ip, device.Port)
                    };
            }

            device.Channels = new List<MarshalChannel>();
            // ChannelNumber is zero-based, but the display name uses i + 1, so channel 0 is
            // formatted with the number 1. A count of zero leaves Channels empty.
            for (var i = 0; i < result.InitializationResult.CountChannels; i++)
            {
                var channel = new MarshalChannel
                {
                    // constructor for base class fields requered
                    IsCreated = true,
                    Guid = Guid.NewGuid(),

                    ChannelNumber = i,

                    CoupledDevice = device,

                    IsEnableAudio = true,
                    CanDetectMotion = true,

                    Name = string.Format(TaskServerResources.ChannelNameFormat, i + 1)
                };
                // New channels start with recording stopped, on the main stream. The packet size
                // is the default package size times the Megabyte factor, so a default of 10 gives
                // 10 megabytes' worth.
                var settings = new MarshalChannelRecordSettings
                {
                    // constructor for base class fields requered
                    IsCreated = true,
                    Guid = Guid.NewGuid(),

                    RecordMode = RecordMode.Stop,
                    RecordStreamType = (int)MarshalStreamTypes.MainStream,
                    Channel = channel,
                    ChannelGuid = channel.Guid,

                    RecordingPacketSize =
                ServerNodeParameters.Instance.CommonParameters.RecordMode_Channel_DefaultPackageSize *
                ServerNodeParameters.Instance.CommonParameters.Megabyte,
                };
                channel.RecordSettings = settings;
                // Pre-record defaults are fixed at a duration of 3 and a bitrate of 1024, whatever
                // the device reports.
                var preRecordSettings = new MarshalChannelPreRecordSettings
                {
                    // constructor for base class fields requered
                    IsCreated = true,
                    Guid = Guid.NewGuid(),

                    Channel = channel,
                    ChannelGuid = channel.Guid,

                    Duration = 3,
                    Bitrate = 1024
                };
                channel.PreRecordSettings = preRecordSettings;

                // ElementAt(i) requires RtspLinks to hold at least CountChannels entries, or it
                // throws ArgumentOutOfRangeException.
                var streamPaths = result.InitializationResult.RtspLinks.ElementAt(i);
                channel.Streams = new List<MarshalStream>();
                // Each key is cast to MarshalStreamTypes, and only types listed in
                // ChannelImp.UsefulStreamTypes are kept, so a channel can end up with no streams.
                foreach (var stream in streamPaths.Where(x => ChannelImp.UsefulStreamTypes.Contains((MarshalStreamTypes)x.Key)))
                {
                    var mStream = new MarshalStream
                    {
                        // constructor for base class fields requered
                        IsCreated = true,
                        Guid = Guid.NewGuid(),

                        Type = (MarshalStreamTypes)stream.Key,
                        RtspLink = stream.Value
                    };
                    channel.Streams.Add(mStream);
                }

                device.Channels.Add(channel);
            }

            return device;
        }

        public static MarshalSettings ToMarshalSettings(this SettingsInformationResult result, Guid channelGuid)
        {
            // The device Guid comes from the result's own device info, not from a stored device.
            return new MarshalSettings(result.Info.DeviceInfo.Guid, channelGuid, result.InitializationResult.SettingsInfo);
        }
    }
}
