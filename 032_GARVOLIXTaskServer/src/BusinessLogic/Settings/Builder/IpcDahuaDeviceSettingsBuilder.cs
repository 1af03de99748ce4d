/*
 * Sets the allowed range of the maximum TCP connections setting for Dahua IPC devices. The
 * override gets the settings collection from the Dahua base builder. It finds the MaxConnections
 * field of the Connections setting and writes the bounds onto it.
 */
using System;
using GARVOLIX.SdkWrapper.Dahua;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Holder;
using GARVOLIX.TaskServer.BusinessLogic.Settings.MarshalObjects;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Converter;

namespace GARVOLIX.TaskServer.BusinessLogic.Settings.Builder
{
    /// <summary>
    /// Represents a builder for IPC Dahua device settings.
    /// </summary>
    public class IpcDahuaDeviceSettingsBuilder : DahuaDeviceSettingsBuilderBase
    {
        #region Constants

        /// <summary>
        /// The IPC bounds are 1 to 20, narrower than the NVR builder's 0 to 128.
        /// </summary>
        private const int MinTcpConnectionCount = 1;
        private const int MaxTcpConnectionCount = 20;

        #endregion

        #region .ctor

        /// <summary>
        /// Creates a new <see cref="IpcDahuaDeviceSettingsBuilder"/>.
        /// </summary>
        /// <param name="deviceGuid">Device guid.</param>
        /// <param name="channelGuid">Channel guid.</param>
        /// <param name="holder">Settings holder.</param>
        public IpcDahuaDeviceSettingsBuilder(Guid deviceGuid, Guid channelGuid, DeviceSettingsHolder holder) : base(deviceGuid, channelGuid, holder)
        {
        }

        #endregion

        #region Methods

        /// <inheritdoc/>
        protected override void FillNetworkDeviceSettingsRange(MarshalDeviceSettingCollection settings)
        {
            // The as cast gives null when the entry is absent or is not a ushort setting with an
            // allowed range.
            var maxConnections = settings.Get(Enums.DeviceSettingsType.Connections, Enums.ConnectionFieldType.MaxConnections) as MarshalDeviceSettingSingleWithAllowedRange<ushort>;

            // Returning here leaves the collection unchanged instead of throwing.
            if (maxConnections == null)
            {
                return;
            }

            maxConnections.MinAllowedValue = MinTcpConnectionCount;
            maxConnections.MaxAllowedValue = MaxTcpConnectionCount;
        }

        #endregion
    }
}
