using System;
using System.Collections.Generic;
using GARVOLIX.SdkWrapper;
using GARVOLIX.SdkWrapper.Hik;
using GARVOLIX.SdkWrapper.Sunell;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Converter;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Converter.Hik;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Converter.Sunell;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Holder;
using GARVOLIX.TaskServer.BusinessLogic.Settings.MarshalObjects;

namespace GARVOLIX.TaskServer.BusinessLogic.Settings.Builder
{
    /// <summary>
    /// Represents a Sunell device settings builder.
    /// </summary>
    public class SunellDeviceSettingsBuilder : DeviceSettingsBuilderBase
    {
        #region .ctor

        /// <summary>
        /// Creates a new device settings builder.
        /// </summary>
        /// <param name="deviceGuid">Device guid.</param>
        /// <param name="channelGuid">Channel guid. It can be empty if this builder builds device level settings.</param>
        /// <param name="holder">Device settings holder.</param>
        public SunellDeviceSettingsBuilder(Guid deviceGuid, Guid channelGuid, DeviceSettingsHolder holder) : base(deviceGuid, channelGuid, holder)
        {
        }

        #endregion

        #region Methods

        /// <inheritdoc/>
        protected override void BuildDeviceNetworkSettingsInternal()
        {
            // The holder returns the structure as object, so the cast fails if a different type
            // was stored under this device and type key.
            HostNetworkParam hostNetworkParam = (HostNetworkParam)_holder.GetStructure(_deviceGuid, typeof(HostNetworkParam));
            MarshalDeviceSettingCollection hostNetworkSettings = SunellConverter.ConvertTo(hostNetworkParam);

            // Port settings are read as a separate structure and are converted independently of
            // the host network parameters.
            DevicePortParam devicePortParam = (DevicePortParam)_holder.GetStructure(_deviceGuid, typeof(DevicePortParam));
            MarshalDeviceSettingCollection portSettings = SunellConverter.ConvertTo(devicePortParam);

            // Host network settings are added before the port settings, so the collection keeps
            // that order.
            _settings.AddRange(hostNetworkSettings);
            _settings.AddRange(portSettings);
        }

        #endregion
    }
}
