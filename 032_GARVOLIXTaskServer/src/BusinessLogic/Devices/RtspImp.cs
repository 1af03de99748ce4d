/*
 * Resolves RTSP links for a channel's streams. It uses the link cached on the stream when there is
 * one, and otherwise asks the device's vendor plugin through the vendor factory. GetStreamRtspLink
 * loads the channel through IChannelImp, picks the stream of the requested type and stores any
 * fetched link back on it. GetStreamRtspLinkInternal reads the channel and its coupled device from
 * the system perimeter, builds the request and skips the plugin call for NotAvailable devices.
 * GetAll and FindByChannelGuid pass straight through to the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.PluginCore.Base.VendorPartImp;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.Repository.Interfaces.Devices;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Domains.Factory;

namespace GARVOLIX.TaskServer.BusinessLogic.Devices
{
    public class RtspImp : IRtspImp
    {
        #region Fields
        /// <summary>
        /// Both dependencies are taken from the IoC container once, when the instance is
        /// constructed.
        /// </summary>
        private readonly IRtspRepository _rtspRepository = IoCServiceServer.Instance.Get<IRtspRepository>();
        private readonly IVendorFactory _vendorFactory = IoCServiceServer.Instance.Get<IVendorFactory>();
        #endregion

        #region Implementation IRtspImp
        public List<MarshalRtsp> GetAll()
        {
            return _rtspRepository.GetAll();
        }

        public List<MarshalRtsp> FindByChannelGuid(Guid channel)
        {
            return _rtspRepository.FindByChannelGuid(channel);
        }

        public string GetStreamRtspLink(Guid channelGuid, MarshalStreamTypes streamType)
        {
            var channel = IoCServiceServer.Instance.Get<IChannelImp>().GetByGuid(channelGuid, true);

            var stream = channel.Streams.FirstOrDefault(x=> x.Type == streamType);

            if (stream != null)
            {
                // The assignment both caches and returns the fetched link. If the plugin yields
                // null, nothing is cached and the next call asks the device again.
                return stream.RtspLink ?? (stream.RtspLink = GetVendorStreamRtspLink(channelGuid, streamType));
            }

            // A channel with no stream of the requested type gives an empty string, not null.
            return string.Empty;
        }

        public string GetVendorStreamRtspLink(Guid channelGuid, MarshalStreamTypes streamType)
        {
            return GetStreamRtspLinkInternal(channelGuid, streamType).RtspLink;
        }

        RtspInformationResult GetStreamRtspLinkInternal(Guid channelGuid, MarshalStreamTypes streamType)
        {
            var perimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();
            var channel = perimeter.GetChannel(channelGuid);
            var mDevice = channel.CoupledDevice;
            // The stream type is cast between the marshal and plugin enums by numeric value, so
            // the two enums must keep matching values.
            var deviceInfo = mDevice.ToRtspInformationInfo(channel.ChannelNumber, (PluginCore.Enums.StreamTypes)streamType, mDevice.RtspPort);

            if (mDevice.Status == MarshalDeviceStatuses.NotAvailable)
            {
                // The result is built locally with a null second argument and zero execution time,
                // so no plugin call is made for an unreachable device.
                return new RtspInformationResult(deviceInfo, null, new TaskExecuteResult(TimeSpan.Zero));
            }
            // Result blocks the calling thread until the plugin finishes; a faulted task surfaces
            // here as an AggregateException.
            return _vendorFactory.GetStreamRtspLink(mDevice.VendorId, deviceInfo).Result;
        }
        #endregion
    }
}
