/*
 * Turns Hikvision SDK structures kept in the device settings holder into setting entries and
 * appends them to the builder's shared _settings list. BuildDeviceCommonSettings converts the
 * device configuration and extracts a web address from the network configuration.
 * BuildDeviceNetworkSettingsInternal converts the same network configuration in full, together
 * with the RTSP configuration. Every lookup is keyed by _deviceGuid and the structure type, never
 * by the channel guid.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.SdkWrapper;
using GARVOLIX.SdkWrapper.Hik;
using GARVOLIX.SdkWrapper.Sunell;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Converter;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Converter.Hik;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Converter.Sunell;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Holder;

namespace GARVOLIX.TaskServer.BusinessLogic.Settings.Builder
{
    /// <summary>
    /// Represents a Hikvision device settings builder.
    /// </summary>
    public class HikDeviceSettingsBuilder : DeviceSettingsBuilderBase
    {
        #region .ctor

        /// <summary>
        /// Creates a new device settings builder.
        /// </summary>
        /// <param name="deviceGuid">Device guid.</param>
        /// <param name="channelGuid">Channel guid. It can be empty if this builder builds device level settings.</param>
        /// <param name="holder">Device settings holder.</param>
        public HikDeviceSettingsBuilder(Guid deviceGuid, Guid channelGuid, DeviceSettingsHolder holder) : base(deviceGuid, channelGuid, holder)
        {
        }

        #endregion

        #region Methods

        /// <inheritdoc/>
        public override void BuildDeviceCommonSettings()
        {
            // The explicit cast throws InvalidCastException if the holder returns an object of
            // another type for this key.
            var deviceCfg = (NetDvrDeviceCfgV40)_holder.GetStructure(_deviceGuid, typeof(NetDvrDeviceCfgV40));
            var deviceSettings = HikConverter.ConvertTo(deviceCfg);

            var deviceNetCfg = (NetDvrNetCfgV30)_holder.GetStructure(_deviceGuid, typeof(NetDvrNetCfgV30));
            var webSettings = HikConverter.ExtractWebAddress(deviceNetCfg);

            // Device entries are appended before the web address entries, so the list keeps that
            // order.
            _settings.AddRange(deviceSettings);
            _settings.AddRange(webSettings);
        }

        /// <inheritdoc/>
        protected override void BuildDeviceNetworkSettingsInternal()
        {
            // This is the network structure that BuildDeviceCommonSettings also reads, but only
            // for its web address.
            var deviceNetCfg = (NetDvrNetCfgV30)_holder.GetStructure(_deviceGuid, typeof(NetDvrNetCfgV30));
            var deviceNetSettings = HikConverter.ConvertTo(deviceNetCfg);

            var rtspCfg = (NetDvrRtspCfg)_holder.GetStructure(_deviceGuid, typeof(NetDvrRtspCfg));
            var rtspSettings = HikConverter.ConvertTo(rtspCfg);

            _settings.AddRange(deviceNetSettings);
            _settings.AddRange(rtspSettings);
        }        

        #endregion
    }
}
