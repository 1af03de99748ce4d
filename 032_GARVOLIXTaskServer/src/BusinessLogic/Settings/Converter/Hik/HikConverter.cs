/*
 * Translates Hikvision SDK configuration structures into collections of typed device settings and
 * writes edited values back into those structures. The ConvertTo overloads and ExtractWebAddress
 * each read one structure (network, RTSP or device information) and build a
 * MarshalDeviceSettingCollection. Each entry in that collection is keyed by a
 * DeviceSettingDescription made of a setting category and a field type. The Update overloads look
 * up the same keys and copy back each entry that is found with the expected entry type. Reading
 * and writing must therefore agree on both key and entry type, or a field is silently skipped.
 * Every per-adapter field uses only the first Ethernet entry of the network structure.
 */
using System;
using GARVOLIX.SdkEntities.DeviceOriented;
using GARVOLIX.SdkEntities.DeviceOriented.HikVision;
using GARVOLIX.SdkWrapper.Hik;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Converter.Hik;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Enums;
using GARVOLIX.TaskServer.BusinessLogic.Settings.MarshalObjects;

namespace GARVOLIX.TaskServer.BusinessLogic.Settings.Converter.Hik
{
    /// <summary>
    /// Класс - обертка для преобразования настроек сети устройств Hikvision
    /// </summary>
    public static class HikConverter
    {
        /// <summary>
        /// Lower bound given for the device TCP port, so the allowed range for that port is 1025 to
        /// 65535.
        /// </summary>
        private const int MinPortValue = 1025;
        /// <summary>
        /// Upper bound shared by every port entry; it equals the largest ushort value, which is the
        /// entry type used for ports.
        /// </summary>
        private const int MaxPortValue = 65535;
        /// <summary>
        /// Lower bound given for the HTTP and RTSP ports, so those ports allow 1 to 65535, a wider
        /// range than the TCP port.
        /// </summary>
        private const int MinHttpPortValue = 1;

        /// <summary>
        /// Преобразует NetDvrNetCfg_V30->MarshalDeviceSettingCollection
        /// </summary>
        public static MarshalDeviceSettingCollection ConvertTo(this NetDvrNetCfgV30 netCfgV30)
        {
            // Selects the first network adapter entry in EtherNet, which must hold at least one
            // element; the IP address, subnet mask and TCP port are all read from that entry.
            const int index = 0;

            // Entries are added in display-independent key order: IP version, DHCP, IP, subnet
            // mask, gateway, two DNS servers, then the TCP and HTTP ports. DHCP becomes true only
            // when UseDhcp is exactly 1, so any other stored value reads as false. The gateway and
            // DNS addresses come from the top-level structure rather than from the adapter entry.
            // The two port entries carry their allowed ranges alongside the selected value.
            return new MarshalDeviceSettingCollection
                       {
                           new MarshalDeviceSettingSingle<string>(
                               new DeviceSettingDescription(DeviceSettingsType.Network, NetworkFieldType.IpVer),
                               DeviceSettingsResources.DeviceSettings_IpVersionFieldName, true)
                               {
                                   // The IP version is not read from the structure; it is always
                                   // the IPv4 resource text, matching the fact that only the IpV4
                                   // members of the address fields are read here.
                                   Value =
                                       DeviceSettingsResources.DeviceSettings_IPv4Value
                               },
                           new MarshalDeviceSettingSingle<bool>(
                               new DeviceSettingDescription(DeviceSettingsType.Network, NetworkFieldType.Dhcp),
                               DeviceSettingsResources.DeviceSettings_DhcpFieldName)
                               {
                                   Value = netCfgV30.UseDhcp == 1
                               },
                           new MarshalDeviceSettingSingle<string>(
                               new DeviceSettingDescription(DeviceSettingsType.Network, NetworkFieldType.Ip),
                               DeviceSettingsResources.DeviceSettings_IpAddressFieldName)
                               {
                                   Value = netCfgV30.EtherNet[index].DVRIP.IpV4
                               },
                           new MarshalDeviceSettingSingle
                               <string>(
                               new DeviceSettingDescription(DeviceSettingsType.Network, NetworkFieldType.SubnetMask),
                               DeviceSettingsResources.DeviceSettings_SubnetMaskFieldName)
                               {
                                   Value = netCfgV30.EtherNet[index].DVRIPMask.IpV4
                               },
                           new MarshalDeviceSettingSingle
                               <string>(
                               new DeviceSettingDescription(DeviceSettingsType.Network,
                                                            NetworkFieldType.DefaultGateway),
                               DeviceSettingsResources.DeviceSettings_GatewayFieldName)
                               {
                                   Value = netCfgV30.GatewayIpAddr.IpV4
                               },
                           new MarshalDeviceSettingSingle
                               <string>(
                               new DeviceSettingDescription(DeviceSettingsType.Network,
                                                            NetworkFieldType.PrimaryDns),
                               DeviceSettingsResources.DeviceSettings_PrimaryDnsFieldName)
                               {
                                   Value = netCfgV30.DnsServer1IpAddr.IpV4
                               },
                           new MarshalDeviceSettingSingle
                               <string>(
                               new DeviceSettingDescription(DeviceSettingsType.Network,
                                                            NetworkFieldType.SecondaryDns),
                               DeviceSettingsResources.DeviceSettings_SecondaryDnsFieldName)
                               {
                                   Value = netCfgV30.DnsServer2IpAddr.IpV4
                               },
                           new MarshalDeviceSettingSingleWithAllowedRange
                               <ushort>(
                               new DeviceSettingDescription(DeviceSettingsType.Connections,
                                                            ConnectionFieldType.TcpPort),
                               DeviceSettingsResources.DeviceSettings_TcpPortFieldName)
                               {
                                   SelectedValue = netCfgV30.EtherNet[index].DVRPort,
                                   MinAllowedValue = MinPortValue,
                                   MaxAllowedValue = MaxPortValue
                               },
                           new MarshalDeviceSettingSingleWithAllowedRange
                               <ushort>(
                               new DeviceSettingDescription(DeviceSettingsType.Connections,
                                                            ConnectionFieldType.HttpPort),
                               DeviceSettingsResources.DeviceSettings_HttpPortFieldName)
                               {
                                   SelectedValue =
                                       netCfgV30.
                                       HttpPortNo,
                                   MinAllowedValue =
                                       MinHttpPortValue,
                                   MaxAllowedValue =
                                       MaxPortValue
                               }
                       };
        }

        /// <summary>
        /// Преобразует NetDvrNetCfg_V30->MarshalDeviceSettingCollection
        /// </summary>
        public static MarshalDeviceSettingCollection ExtractWebAddress(this NetDvrNetCfgV30 netCfgV30)
        {
            // Uses the same first adapter entry as ConvertTo, so the address shown matches the IP
            // reported in the network settings.
            const int index = 0;

            // Returns a separate single-entry collection, so the web address can be requested
            // without building the full network setting list.
            return new MarshalDeviceSettingCollection
                       {
                           new MarshalDeviceSettingSingle<string>(
                               new DeviceSettingDescription(DeviceSettingsType.Common,
                                                            CommonFieldType.WebInterfaceAddress),
                               DeviceSettingsResources.DeviceSettingsResources_DeviceSettings_WebInterfaceAddressFieldName, true)
                               {
                                   // The address is assembled by ConverterHelper from the first
                                   // adapter's IPv4 text and the HTTP port number, so it reflects
                                   // whatever port the device currently reports for HTTP.
                                   Value = ConverterHelper.ConstructWebInterfaceAddress(netCfgV30.EtherNet[index].DVRIP.IpV4, netCfgV30.HttpPortNo)
                               }
                       };
        }

        /// <summary>
        /// Преобразует NetDvrRtspCfg->MarshalDeviceSettingCollection
        /// </summary>
        public static MarshalDeviceSettingCollection ConvertTo(this NetDvrRtspCfg netDvrRtspCfg)
        {
            // The RTSP configuration contributes a single port entry under the Connections
            // category, next to the TCP and HTTP ports produced from the network structure.
            return new MarshalDeviceSettingCollection
                       {
                           new MarshalDeviceSettingSingleWithAllowedRange
                               <ushort>(
                               new DeviceSettingDescription(DeviceSettingsType.Connections,
                                                            ConnectionFieldType.RtspPort),
                               DeviceSettingsResources.DeviceSettings_RtspPortFieldName)
                               {
                                   // The RTSP port uses the HTTP lower bound of 1 rather than
                                   // 1025, so any nonzero port is accepted as in range.
                                   SelectedValue = netDvrRtspCfg.Port,
                                   MinAllowedValue = MinHttpPortValue,
                                   MaxAllowedValue = MaxPortValue
                               }
                       };
        }

        /// <summary>
        /// Преобразует NetDvrDeviceCfg_V40->MarshalDeviceSettingCollection
        /// </summary>
        public static MarshalDeviceSettingCollection ConvertTo(this NetDvrDeviceCfgV40 netDvrDeviceCfgV40)
        {
            // The firmware entry decodes two packed numbers. dwSoftwareVersion yields major (bits
            // 24 to 31), minor (bits 16 to 23) and revision (low 16 bits). dwSoftwareBuildDate
            // yields three bytes from bits 16 to 23, 8 to 15 and 0 to 7, each padded to two
            // digits, and its top byte is ignored. For example, version 0x0503000A and build
            // 0x00110203 give "V5.3.10 build 170203". The device type goes through two
            // conversions: SDK code to internal type, then internal type to display text. The
            // serial number is turned from bytes into a string by the SDK wrapper.
            return new MarshalDeviceSettingCollection
                       {
                           new MarshalDeviceSettingLimitedLengthString(
                               new DeviceSettingDescription(DeviceSettingsType.Common, CommonFieldType.Name),
                               DeviceSettingsResources.DeviceSettings_DeviceNameFieldName, 32)
                               {
                                   // The device name is the only entry built as a limited-length
                                   // string, with a limit of 32. It is also the only field that
                                   // the matching Update overload writes back.
                                   Value = netDvrDeviceCfgV40.DvrName
                               },
                           new MarshalDeviceSettingSingle<string>(
                               new DeviceSettingDescription(DeviceSettingsType.Common, CommonFieldType.DeviceType),
                               DeviceSettingsResources.DeviceSettings_DeviceTypeFieldName, true)
                               {
                                   Value =
                                       ConverterHelper.ConvertDeviceTypeToString(HikSdkImplementor.ConvertDeviceType(
                                           netDvrDeviceCfgV40.wDevType))
                               },
                           new MarshalDeviceSettingSingle<string>(
                               new DeviceSettingDescription(DeviceSettingsType.Common, CommonFieldType.SerialNumber),
                               DeviceSettingsResources.DeviceSettings_SerialNumberFieldName, true)
                               {
                                   Value =
                                       HikSdkImplementor.Instance.BytesToString(
                                           netDvrDeviceCfgV40.sSerialNumber)
                               },
                           new MarshalDeviceSettingSingle<string>(
                               new DeviceSettingDescription(DeviceSettingsType.Common, CommonFieldType.ModelName),
                               DeviceSettingsResources.DeviceSettings_DeviceModelFieldName, true)
                               {
                                   Value = netDvrDeviceCfgV40.DevTypeName
                               },
                           new MarshalDeviceSettingSingle<string>(
                               new DeviceSettingDescription(DeviceSettingsType.Common,
                                                            CommonFieldType.FirmwareVersion),
                               DeviceSettingsResources.DeviceSettings_FirmwareVersionFieldName, true)
                               {
                                   Value =
                                       string.Format(
                                           "V{0} build {1}",
                                           string.Format("{0}.{1}.{2}",
                                                         ((netDvrDeviceCfgV40.dwSoftwareVersion & 0xff000000) >>
                                                          24),
                                                         ((netDvrDeviceCfgV40.dwSoftwareVersion & 0xff0000) >> 16),
                                                         (netDvrDeviceCfgV40.dwSoftwareVersion & 0xffff)),
                                           string.Format("{0:00}{1:00}{2:00}",
                                                         ((netDvrDeviceCfgV40.dwSoftwareBuildDate & 0xff0000) >> 16),
                                                         ((netDvrDeviceCfgV40.dwSoftwareBuildDate & 0xff00) >> 8),
                                                         (netDvrDeviceCfgV40.
                                                              dwSoftwareBuildDate &
                                                          0xff)))
                               },
                           new MarshalDeviceSettingSingle<byte>(
                               new DeviceSettingDescription(DeviceSettingsType.Common, CommonFieldType.AlarmInputNum),
                               DeviceSettingsResources.DeviceSettings_AlarmInputNumFieldName, true)
                               {
                                   Value = netDvrDeviceCfgV40.byAlarmInPortNum
                               },
                           new MarshalDeviceSettingSingle<byte>(
                               new DeviceSettingDescription(DeviceSettingsType.Common, CommonFieldType.AlarmOutputNum),
                               DeviceSettingsResources.DeviceSettings_AlarmOutputNumFieldName, true)
                               {
                                   Value = netDvrDeviceCfgV40.byAlarmOutPortNum
                               }
                       };
        }

        /// <summary>
        /// Обновляет NetDvrNetCfg_V30 на основе MarshalDeviceSettingCollection
        /// </summary>
        public static NetDvrNetCfgV30 Update(this MarshalDeviceSettingCollection collection, NetDvrNetCfgV30 netCfgV30)
        {
            // Must match the adapter index used by ConvertTo; otherwise edited IP, mask and port
            // values would land on a different adapter from the one they were read from.
            const int index = 0;
            // The as-cast yields null both when the key is absent and when the entry has a
            // different generic type, and in either case the field keeps its current value.
            MarshalDeviceSettingSingle<bool> dhcpSetting =
                collection.Get(DeviceSettingsType.Network, NetworkFieldType.Dhcp) as MarshalDeviceSettingSingle<bool>;
            if (dhcpSetting != null)
            {
                // Writes 1 or 0, the inverse of the equals-1 test in ConvertTo. A stored value of
                // 2, for example, reads as false and is written back as 0.
                netCfgV30.UseDhcp = dhcpSetting.Value ? (byte)1 : (byte)0;
            }
            MarshalDeviceSettingSingle<string> ipAddrSetting =
                collection.Get(DeviceSettingsType.Network, NetworkFieldType.Ip) as MarshalDeviceSettingSingle<string>;
            // Each address is copied as text into the IpV4 member. This method does not check the
            // address format.
            if (ipAddrSetting != null)
            {
                // Updates only the first adapter entry; other entries in EtherNet are left as they
                // were.
                netCfgV30.EtherNet[index].DVRIP.IpV4 = ipAddrSetting.Value;
            }
            MarshalDeviceSettingSingle<string> subnetMaskSetting =
                collection.
                    Get(DeviceSettingsType.Network, NetworkFieldType.SubnetMask) as
                MarshalDeviceSettingSingle<string>;
            // Each setting is applied independently, so a collection holding only some network
            // keys updates only those fields.
            if (subnetMaskSetting != null)
            {
                netCfgV30.EtherNet[index].DVRIPMask.IpV4 = subnetMaskSetting.Value;
            }
            MarshalDeviceSettingSingle<string> gwSetting =
                collection.
                    Get(DeviceSettingsType.Network, NetworkFieldType.DefaultGateway) as
                MarshalDeviceSettingSingle<string>;
            if (gwSetting != null)
            {
                // Gateway and DNS values go to the top-level members, mirroring where ConvertTo
                // read them from.
                netCfgV30.GatewayIpAddr.IpV4 = gwSetting.Value;
            }
            MarshalDeviceSettingSingle<string> dnsSetting =
                collection.
                    Get(DeviceSettingsType.Network, NetworkFieldType.PrimaryDns) as
                MarshalDeviceSettingSingle<string>;
            if (dnsSetting != null)
            {
                netCfgV30.DnsServer1IpAddr.IpV4 = dnsSetting.Value;
            }
            MarshalDeviceSettingSingle<string> dns2Setting =
                collection.Get(DeviceSettingsType.Network, NetworkFieldType.SecondaryDns) as
                MarshalDeviceSettingSingle<string>;
            if (dns2Setting != null)
            {
                netCfgV30.DnsServer2IpAddr.IpV4 = dns2Setting.Value;
            }
            MarshalDeviceSettingSingleWithAllowedRange<ushort> tcpPortSetting =
                collection.Get(DeviceSettingsType.Connections, ConnectionFieldType.TcpPort) as
                MarshalDeviceSettingSingleWithAllowedRange<ushort>;
            if (tcpPortSetting != null)
            {
                // SelectedValue is copied as is; this method does not compare it with
                // MinAllowedValue or MaxAllowedValue.
                netCfgV30.EtherNet[index].DVRPort = tcpPortSetting.SelectedValue;
            }
            MarshalDeviceSettingSingleWithAllowedRange<ushort> httpPortSetting =
                collection.Get(DeviceSettingsType.Connections, ConnectionFieldType.HttpPort) as
                MarshalDeviceSettingSingleWithAllowedRange<ushort>;
            if (httpPortSetting != null)
            {
                // The HTTP port is written to the same member that ExtractWebAddress reads when it
                // builds the web interface address.
                netCfgV30.HttpPortNo = httpPortSetting.SelectedValue;
            }
            // The modified structure is returned, so callers should store the result rather than
            // rely on the argument alone.
            return netCfgV30;
        }

        /// <summary>
        /// Обновляет NetDvrRtspCfg на основе MarshalDeviceSettingCollection
        /// </summary>
        public static NetDvrRtspCfg Update(this MarshalDeviceSettingCollection collection, NetDvrRtspCfg netDvrRtspCfg)
        {
            // Looks up the same Connections and RtspPort key that the RTSP ConvertTo produces.
            MarshalDeviceSettingSingleWithAllowedRange<ushort> rtspPortSetting =
                collection.Get(DeviceSettingsType.Connections, ConnectionFieldType.RtspPort) as
                MarshalDeviceSettingSingleWithAllowedRange<ushort>;
            // A missing entry, or one with a type other than a ranged ushort entry, leaves the
            // port unchanged.
            if (rtspPortSetting != null)
            {
                // No range check is made here; the value is copied directly.
                netDvrRtspCfg.Port = rtspPortSetting.SelectedValue;
            }
            // Returns the updated RTSP structure for the caller to send on.
            return netDvrRtspCfg;
        }

        /// <summary>
        /// Обновляет NetDvrDeviceCfg_V40 на основе MarshalDeviceSettingCollection
        /// </summary>
        public static NetDvrDeviceCfgV40 Update(this MarshalDeviceSettingCollection collection, NetDvrDeviceCfgV40 netDvrDeviceCfgV40)
        {
            // Only the name entry is read. Device type, serial number, model, firmware and alarm
            // counts from ConvertTo are not written back.
            MarshalDeviceSettingLimitedLengthString nameSetting = collection.Get(DeviceSettingsType.Common, CommonFieldType.Name) as MarshalDeviceSettingLimitedLengthString;
            if (nameSetting != null)
            {
                // The value is assigned without trimming to the length of 32 given when the entry
                // was created.
                netDvrDeviceCfgV40.DvrName = nameSetting.Value;
            }
            // Returns the structure with only DvrName possibly changed.
            return netDvrDeviceCfgV40;
        }

    }
}
