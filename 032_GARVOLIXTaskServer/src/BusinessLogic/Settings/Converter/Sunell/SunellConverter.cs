/*
 * Translates between the Sunell SDK's network and port parameter objects and generic settings
 * collections. The ConvertTo extensions read an SDK object and build one described entry per
 * field. Each entry is tagged with a group and field identifier that DeviceSettingDescription
 * checks against DeviceSettingsFields. The Update extensions look up the same group and field
 * pairs in a collection and copy matching values back onto an SDK object. A value therefore
 * round-trips only when both directions use the same identifiers and the same entry type.
 */
using GARVOLIX.SdkWrapper.Sunell;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Enums;
using GARVOLIX.TaskServer.BusinessLogic.Settings.MarshalObjects;

namespace GARVOLIX.TaskServer.BusinessLogic.Settings.Converter.Sunell
{
    public static class SunellConverter
    {
        #region Const Fields

        /// <summary>
        /// Lowest port given to the TCP and RTSP entries; the HTTP entry uses MinHttpPortValue
        /// instead.
        /// </summary>
        private const int MinPortValue = 1025;
        /// <summary>
        /// Upper bound for all three port entries, equal to ushort.MaxValue.
        /// </summary>
        private const int MaxPortValue = 65535;
        /// <summary>
        /// Lets the HTTP entry cover low ports: port 80 lies within 1 to 65535, but it would fall
        /// below the 1025 bound of the other two entries.
        /// </summary>
        private const int MinHttpPortValue = 1;

        #endregion

        #region "To" Methods

        #region Network

        /// <summary>
        /// Builds seven network entries in a fixed order. Every group and field pair used here is
        /// in the Network list of DeviceSettingsFields, so no DeviceSettingDescription constructor
        /// here throws. DHCP is true only when AutoGetIpFlag equals 1, so 0 or any other value
        /// reads as false. Address strings are passed through without parsing.
        /// </summary>
        public static MarshalDeviceSettingCollection ConvertTo(this HostNetworkParam hostNetworkParam)
        {
            return new MarshalDeviceSettingCollection
            {
                new MarshalDeviceSettingSingle<string>(
                    new DeviceSettingDescription(DeviceSettingsType.Network, NetworkFieldType.IpVer),
                    DeviceSettingsResources.DeviceSettings_IpVersionFieldName,
                    true)
                {
                    // The IP version is not read from the SDK object: it is always the localized
                    // IPv4 string. It is also the only entry whose third constructor argument is
                    // true, and neither Update method reads it back.
                    Value = DeviceSettingsResources.DeviceSettings_IPv4Value
                },
                new MarshalDeviceSettingSingle<bool>(
                    new DeviceSettingDescription(DeviceSettingsType.Network, NetworkFieldType.Dhcp),
                    DeviceSettingsResources.DeviceSettings_DhcpFieldName,
                    false)
                {
                    Value = hostNetworkParam.AutoGetIpFlag == 1
                },
                new MarshalDeviceSettingSingle<string>(
                    new DeviceSettingDescription(DeviceSettingsType.Network, NetworkFieldType.Ip),
                    DeviceSettingsResources.DeviceSettings_IpAddressFieldName,
                    false)
                {
                    Value = hostNetworkParam.LocalIp
                },
                new MarshalDeviceSettingSingle<string>(
                    new DeviceSettingDescription(DeviceSettingsType.Network, NetworkFieldType.SubnetMask),
                    DeviceSettingsResources.DeviceSettings_SubnetMaskFieldName,
                    false)
                {
                    Value = hostNetworkParam.LocalSubnetMask
                },
                new MarshalDeviceSettingSingle<string>(
                    new DeviceSettingDescription(DeviceSettingsType.Network, NetworkFieldType.DefaultGateway),
                    DeviceSettingsResources.DeviceSettings_GatewayFieldName,
                    false)
                {
                    Value = hostNetworkParam.Gateway
                },
                new MarshalDeviceSettingSingle<string>(
                    new DeviceSettingDescription(DeviceSettingsType.Network, NetworkFieldType.PrimaryDns),
                    DeviceSettingsResources.DeviceSettings_PrimaryDnsFieldName,
                    false)
                {
                    Value = hostNetworkParam.PrimaryDNSIp
                },
                new MarshalDeviceSettingSingle<string>(
                    new DeviceSettingDescription(DeviceSettingsType.Network, NetworkFieldType.SecondaryDns),
                    DeviceSettingsResources.DeviceSettings_SecondaryDnsFieldName,
                    false)
                {
                    Value = hostNetworkParam.SpareDNSIp
                }
            };
        }

        #endregion

        #region Connections

        /// <summary>
        /// Builds three port entries, each a ushort with an attached range. MaxConnections is also
        /// registered in the Connections list, but it is not produced here.
        /// </summary>
        public static MarshalDeviceSettingCollection ConvertTo(this DevicePortParam devicePortParam)
        {
            return new MarshalDeviceSettingCollection
            {
                new MarshalDeviceSettingSingleWithAllowedRange<ushort>(
                    new DeviceSettingDescription(DeviceSettingsType.Connections, ConnectionFieldType.TcpPort),
                    DeviceSettingsResources.DeviceSettings_TcpPortFieldName,
                    false)
                {
                    // ControlPort is shown as the TCP port, and the Connections Update maps the
                    // TCP entry back to that same SDK field.
                    SelectedValue = devicePortParam.ControlPort,
                    MinAllowedValue = MinPortValue,
                    MaxAllowedValue = MaxPortValue
                },
                new MarshalDeviceSettingSingleWithAllowedRange<ushort>(
                    new DeviceSettingDescription(DeviceSettingsType.Connections, ConnectionFieldType.HttpPort),
                    DeviceSettingsResources.DeviceSettings_HttpPortFieldName,
                    false)
                {
                    SelectedValue = devicePortParam.HttpPort,
                    MinAllowedValue = MinHttpPortValue,
                    MaxAllowedValue = MaxPortValue
                },
                new MarshalDeviceSettingSingleWithAllowedRange<ushort>(
                    new DeviceSettingDescription(DeviceSettingsType.Connections, ConnectionFieldType.RtspPort),
                    DeviceSettingsResources.DeviceSettings_RtspPortFieldName,
                    false)
                {
                    SelectedValue = devicePortParam.RTSPPort,
                    MinAllowedValue = MinPortValue,
                    MaxAllowedValue = MaxPortValue
                }
            };
        }

        #endregion

        #endregion

        #region "Update" Methods

        #region Network

        /// <summary>
        /// Copies network values from the collection onto the given SDK object. Each lookup is cast
        /// with as, so a null result leaves that SDK field unchanged. So does an entry of another
        /// type, such as a string where a bool is expected. Fields absent from the collection are
        /// therefore kept, not cleared.
        /// </summary>
        public static HostNetworkParam Update(this MarshalDeviceSettingCollection collection, HostNetworkParam hostNetworkParam)
        {            
            var dhcp = collection.Get(DeviceSettingsType.Network, NetworkFieldType.Dhcp)
                as MarshalDeviceSettingSingle<bool>;

            if (dhcp != null)
            {
                // Writes 1 or 0, the inverse of the == 1 test in ConvertTo; a device flag of 2
                // reads as false and comes back as 0.
                hostNetworkParam.AutoGetIpFlag = (dhcp.Value) ? (byte)1 : (byte)0;
            }
            
            var ip = collection.Get(DeviceSettingsType.Network, NetworkFieldType.Ip)
                as MarshalDeviceSettingSingle<string>;

            if (ip != null)
            {
                hostNetworkParam.LocalIp = ip.Value;
            }

            var subnetMask = collection.Get(DeviceSettingsType.Network, NetworkFieldType.SubnetMask)
                as MarshalDeviceSettingSingle<string>;

            if (subnetMask != null)
            {
                hostNetworkParam.LocalSubnetMask = subnetMask.Value;
            }

            var defaultGateway = collection.Get(DeviceSettingsType.Network, NetworkFieldType.DefaultGateway)
                as MarshalDeviceSettingSingle<string>;

            if (defaultGateway != null)
            {
                hostNetworkParam.Gateway = defaultGateway.Value;
            }

            var primaryDns = collection.Get(DeviceSettingsType.Network, NetworkFieldType.PrimaryDns)
                as MarshalDeviceSettingSingle<string>;

            if (primaryDns != null)
            {
                hostNetworkParam.PrimaryDNSIp = primaryDns.Value;
            }

            var secondaryDns = collection.Get(DeviceSettingsType.Network, NetworkFieldType.SecondaryDns)
                as MarshalDeviceSettingSingle<string>;

            if (secondaryDns != null)
            {
                hostNetworkParam.SpareDNSIp = secondaryDns.Value;
            }

            // Callers can take the result from the return value. It carries the changes even if
            // the SDK type is a struct passed by copy.
            return hostNetworkParam;
        }

        #endregion

        #region Connections        

        /// <summary>
        /// Same lookup-and-cast pattern as the network Update, applied to the three ports.
        /// SelectedValue is copied as is; this method does not compare it with the allowed range.
        /// </summary>
        public static DevicePortParam Update(this MarshalDeviceSettingCollection collection, DevicePortParam devicePortParam)
        {
            var tcpPort = collection.Get(DeviceSettingsType.Connections, ConnectionFieldType.TcpPort)
                as MarshalDeviceSettingSingleWithAllowedRange<ushort>;

            if (tcpPort != null)
            {
                devicePortParam.ControlPort = tcpPort.SelectedValue;
            }

            var httpPort = collection.Get(DeviceSettingsType.Connections, ConnectionFieldType.HttpPort)
                as MarshalDeviceSettingSingleWithAllowedRange<ushort>;

            if (httpPort != null)
            {
                devicePortParam.HttpPort = httpPort.SelectedValue;
            }

            var rtspPort = collection.Get(DeviceSettingsType.Connections, ConnectionFieldType.RtspPort)
                as MarshalDeviceSettingSingleWithAllowedRange<ushort>;

            if (rtspPort != null)
            {
                devicePortParam.RTSPPort = rtspPort.SelectedValue;
            }

            return devicePortParam;
        }

        #endregion

        #endregion
    }
}
