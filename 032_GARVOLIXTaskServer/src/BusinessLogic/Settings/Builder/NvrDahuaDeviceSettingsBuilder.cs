/*
 * Gives the maximum TCP connections setting of Dahua NVR devices its allowed range. The range is
 * written onto the MaxConnections field of the Connections setting in the collection that the
 * Dahua base builder passes in. It matches the IPC builder except for its bounds.
 */
using System;
using GARVOLIX.SdkWrapper.Dahua;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Holder;
using GARVOLIX.TaskServer.BusinessLogic.Settings.MarshalObjects;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Converter;

namespace GARVOLIX.TaskServer.BusinessLogic.Settings.Builder
{
    /// <summary>
    /// Represents a builder for NVR Dahua device settings.
    /// </summary>
    public class NvrDahuaDeviceSettingsBuilder : DahuaDeviceSettingsBuilderBase
    {
        #region Constants

        /// <summary>
        /// For NVRs the lower bound is 0, unlike the IPC minimum of 1, and the upper bound is 128
        /// rather than 20.
        /// </summary>
        private const int MinTcpConnectionCount = 0;
        private const int MaxTcpConnectionCount = 128;

        #endregion

        #region .ctor

        /// <summary>
        /// Creates a new <see cref="NvrDahuaDeviceSettingsBuilder"/>.
        /// </summary>
        /// <param name="deviceGuid">Device guid.</param>
        /// <param name="channelGuid">Channel guid.</param>
        /// <param name="holder">Settings holder.</param>
        public NvrDahuaDeviceSettingsBuilder(Guid deviceGuid, Guid channelGuid, DeviceSettingsHolder holder) : base(deviceGuid, channelGuid, holder)
        {
        }

        #endregion

        #region Methods

        /// <inheritdoc/>
        protected override void FillNetworkDeviceSettingsRange(MarshalDeviceSettingCollection settings)
        {
            // The result is null if the field is missing or has a different setting type.
            var maxConnections = settings.Get(Enums.DeviceSettingsType.Connections, Enums.ConnectionFieldType.MaxConnections) as MarshalDeviceSettingSingleWithAllowedRange<ushort>;

            // Without a matching field, nothing is set and the collection is left unchanged.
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
