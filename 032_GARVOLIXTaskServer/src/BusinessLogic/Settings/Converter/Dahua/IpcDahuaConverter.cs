/*
 * Translates Dahua IPC SDK configuration structures into MarshalDeviceSettingCollection objects,
 * and writes edited collections back into those structures. Each ConvertTo overload builds a fixed
 * list of entries, each keyed by a DeviceSettingDescription that pairs a DeviceSettingsType with a
 * field type. Each Update overload looks up the same keys with collection.Get and casts the result
 * to the marshal type that ConvertTo produced for that key. It then overwrites only the structure
 * fields whose entry is present with that exact type. Network data is read and written only for
 * the first Ethernet interface, index 0. The entries built with true as the third constructor
 * argument (IP version, web address, device type, alarm counts, serial, model, firmware) are the
 * ones that no Update overload reads back.
 */
namespace GARVOLIX.TaskServer.BusinessLogic.Settings.Converter.Dahua
{
    using GARVOLIX.SdkEntities.DeviceOriented.Dahua;
    using GARVOLIX.SdkWrapper.Dahua;
    using GARVOLIX.TaskServer.BusinessLogic.Settings.Enums;
    using GARVOLIX.TaskServer.BusinessLogic.Settings.MarshalObjects;

    /// <summary>
    /// Contains methods for converting data related to IPC device
    /// into marshal object
    /// </summary>
    public static class IpcDahuaConverter
    {
        /// <summary>
        /// Bit representing enabled DHCP
        /// </summary>
        private const byte EnableDhcp = 0x02;

        /// <summary>
        /// Bit representing disabled DHCP
        /// </summary>
        private const byte DisableDhcp = 0xfd; //253 [0xff - 0x02]

        /// <summary>
        /// Minimum value that can have HTTP port
        /// </summary>
        private const ushort MinHttpPort = 1;

        /// <summary>
        /// Minimal allowed value of port
        /// </summary>
        private const int MinPortValue = 1025;

        /// <summary>
        /// Maximal allowed value of port
        /// </summary>
        private const int MaxPortValue = 65535;

        /// <summary>
        /// Minimal allowed value for RTSP port
        /// </summary>
        private const int MinRtspPort = 554;

        #region DhdevNetCfg

        /// <summary>
        /// Converts network settings za Dahua IPC device into collection of marshal
        /// objects
        /// </summary>
        /// <param name="dhdevNetCfg">Network settings</param>
        /// <returns>Marshal object</returns>
        public static MarshalDeviceSettingCollection ConvertTo(this DhdevNetCfg dhdevNetCfg)
        {
            // The conversion relies on EtherNet having an element at index 0. Any further
            // interfaces in the array are ignored here and by the matching Update.
            const int etherNetIndex = 0; // Settings of the first network interface
            // Builds eight entries in a fixed order: IP version, DHCP, IP, subnet mask, gateway,
            // max connections, TCP port and HTTP port. Max connections gets only a SelectedValue
            // and no MinAllowedValue/MaxAllowedValue. The TCP port is limited to 1025–65535, while
            // the HTTP port may go as low as 1, so an HTTP port of 80 fits its range but a TCP
            // port of 80 would not.
            return new MarshalDeviceSettingCollection
                       {
                           new MarshalDeviceSettingSingle<string>(
                               new DeviceSettingDescription(DeviceSettingsType.Network, NetworkFieldType.IpVer),
                               DeviceSettingsResources.DeviceSettings_IpVersionFieldName,
                               true)
                               {
                                   // The IP version is not read from dhdevNetCfg. It is always the
                                   // IPv4 resource string, and the entry is built with the true
                                   // flag, so Update never writes it back.
                                   Value = DeviceSettingsResources.DeviceSettings_IPv4Value
                               },
                           new MarshalDeviceSettingSingle<bool>(
                               new DeviceSettingDescription(DeviceSettingsType.Network, NetworkFieldType.Dhcp),
                               DeviceSettingsResources.DeviceSettings_DhcpFieldName,
                               false)
                               {
                                   Value =
                                       (dhdevNetCfg.EtherNet[etherNetIndex].Valid & EnableDhcp) != 0
                               },
                           new MarshalDeviceSettingSingle<string>(
                               new DeviceSettingDescription(DeviceSettingsType.Network, NetworkFieldType.Ip),
                               DeviceSettingsResources.DeviceSettings_IpAddressFieldName,
                               false)
                               {
                                   Value =
                                       dhdevNetCfg.EtherNet[etherNetIndex].DevIPAddr
                               },
                           new MarshalDeviceSettingSingle<string>(
                               new DeviceSettingDescription(DeviceSettingsType.Network, NetworkFieldType.SubnetMask),
                               DeviceSettingsResources.DeviceSettings_SubnetMaskFieldName,
                               false)
                               {
                                   Value = dhdevNetCfg.EtherNet[etherNetIndex].DevIPMask
                               },
                           new MarshalDeviceSettingSingle<string>(
                               new DeviceSettingDescription(
                                   DeviceSettingsType.Network,
                                   NetworkFieldType.DefaultGateway),
                               DeviceSettingsResources.DeviceSettings_GatewayFieldName,
                               false)
                               {
                                   Value = dhdevNetCfg.EtherNet[etherNetIndex].GatewayIP
                               },
                           new MarshalDeviceSettingSingleWithAllowedRange<ushort>(
                               new DeviceSettingDescription(
                                   DeviceSettingsType.Connections,
                                   ConnectionFieldType.MaxConnections),
                               DeviceSettingsResources.DeviceSettings_MaxConnectionsFieldName,
                               false)
                               {
                                   SelectedValue = dhdevNetCfg.TcpMaxConnectNum
                               },
                           new MarshalDeviceSettingSingleWithAllowedRange<ushort>(
                               new DeviceSettingDescription(
                                   DeviceSettingsType.Connections,
                                   ConnectionFieldType.TcpPort),
                               DeviceSettingsResources.DeviceSettings_TcpPortFieldName,
                               false)
                               {
                                   SelectedValue = dhdevNetCfg.TcpPort,
                                   MinAllowedValue = MinPortValue,
                                   MaxAllowedValue = MaxPortValue
                               },
                           new MarshalDeviceSettingSingleWithAllowedRange<ushort>(
                               new DeviceSettingDescription(
                                   DeviceSettingsType.Connections,
                                   ConnectionFieldType.HttpPort),
                               DeviceSettingsResources.DeviceSettings_HttpPortFieldName,
                               false)
                               {
                                   SelectedValue = dhdevNetCfg.HttpPort,
                                   MinAllowedValue = MinHttpPort,
                                   MaxAllowedValue = MaxPortValue
                               }
                       };
        }

        /// <summary>
        /// Extracts web address from network settings
        /// </summary>
        /// <param name="dhdevNetCfg">Network settings</param>
        /// <returns>Marshal object</returns>
        public static MarshalDeviceSettingCollection ExtractWebAddress(this DhdevNetCfg dhdevNetCfg)
        {
            // Uses the same first-interface index as ConvertTo, so the address is built from the
            // same IP that the IP entry shows.
            const int etherNetIndex = 0; // Settings of the first network interface
            // Returns a one-entry collection that is separate from the network collection. Update
            // has no overload that reads CommonFieldType.WebInterfaceAddress, so the value is
            // display-only from this class's point of view.
            return new MarshalDeviceSettingCollection
                       {
                           new MarshalDeviceSettingSingle<string>(
                               new DeviceSettingDescription(
                                   DeviceSettingsType.Common,
                                   CommonFieldType.WebInterfaceAddress),
                               DeviceSettingsResources.DeviceSettingsResources_DeviceSettings_WebInterfaceAddressFieldName,
                               true)
                               {
                                   // The address is derived by
                                   // ConverterHelper.ConstructWebInterfaceAddress from the first
                                   // interface's DevIPAddr and HttpPort. A change to either of
                                   // those takes effect here only after the structure is converted
                                   // again.
                                   Value =
                                       ConverterHelper.ConstructWebInterfaceAddress(
                                        dhdevNetCfg.EtherNet[etherNetIndex].DevIPAddr,
                                        dhdevNetCfg.HttpPort)
                               }
                       };
        }

        #endregion

        #region DhdevRtspCfg

        /// <summary>
        /// Converts RTSP settings for Dahua IPC device into collection of marshal
        /// objects
        /// </summary>
        /// <param name="dhdevRtspCfg">RTSP settings</param>
        /// <returns>Marshal object</returns>
        public static MarshalDeviceSettingCollection ConvertTo(this DhdevRtspCfg dhdevRtspCfg)
        {
            // The single RTSP port entry allows 554–65535. Its lower bound is below the 1025 used
            // for the TCP port, so 554 itself is accepted here.
            return new MarshalDeviceSettingCollection
                       {
                           new MarshalDeviceSettingSingleWithAllowedRange<ushort>(
                               new DeviceSettingDescription(
                                   DeviceSettingsType.Connections,
                                   ConnectionFieldType.RtspPort),
                               DeviceSettingsResources.DeviceSettings_RtspPortFieldName,
                               false)
                               {
                                   // Port is copied as a ushort. The Update overload for
                                   // DhdevRtspCfg reads it back through the same
                                   // ConnectionFieldType.RtspPort key and the same marshal type.
                                   SelectedValue = dhdevRtspCfg.Port,
                                   MinAllowedValue = MinRtspPort,
                                   MaxAllowedValue = MaxPortValue
                               }
                       };
        }

        #endregion

        #region DhdevDnsCfg

        /// <summary>
        /// Converts DNS settings za Dahua IPC device into collection of marshal
        /// objects
        /// </summary>
        /// <param name="dhdevDnsCfg">Network settings</param>
        /// <returns>Marshal object</returns>
        public static MarshalDeviceSettingCollection ConvertTo(this DhdevDnsCfg dhdevDnsCfg)
        {
            // Both DNS addresses are passed through as plain strings, with no range or format data
            // attached. Their Network/PrimaryDns and Network/SecondaryDns keys share
            // DeviceSettingsType.Network with the keys built from DhdevNetCfg.
            return new MarshalDeviceSettingCollection
                       {
                           new MarshalDeviceSettingSingle<string>(
                               new DeviceSettingDescription(
                                   DeviceSettingsType.Network,
                                   NetworkFieldType.PrimaryDns),
                               DeviceSettingsResources.DeviceSettings_PrimaryDnsFieldName,
                               false)
                               {
                                   // PrimaryIp and SecondaryIp map one-to-one to the two entries.
                                   // Update copies them back the same way when both entries are
                                   // present.
                                   Value = dhdevDnsCfg.PrimaryIp
                               },
                           new MarshalDeviceSettingSingle<string>(
                               new DeviceSettingDescription(
                                   DeviceSettingsType.Network,
                                   NetworkFieldType.SecondaryDns),
                               DeviceSettingsResources.DeviceSettings_SecondaryDnsFieldName,
                               false)
                               {
                                   Value = dhdevDnsCfg.SecondaryIp
                               }
                       };
        }

        #endregion

        #region DhdevMachineCfg

        /// <summary>
        /// Converts machine settings of Dahua IPC device into collection of marshal
        /// objects
        /// </summary>
        /// <param name="dhdevMachineCfg">Machine settings</param>
        /// <returns>Marshal object</returns>
        public static MarshalDeviceSettingCollection ConvertTo(this DhdevMachineCfg dhdevMachineCfg)
        {
            // The device name is the only entry. It uses MarshalDeviceSettingLimitedLengthString
            // with 32 passed to its constructor, and Update must cast to that same type to read
            // the name back.
            return new MarshalDeviceSettingCollection
                       {
                           new MarshalDeviceSettingLimitedLengthString(
                               new DeviceSettingDescription(DeviceSettingsType.Common, CommonFieldType.Name),
                               DeviceSettingsResources.DeviceSettings_DeviceNameFieldName,
                               32)
                               {
                                   // MachineName is assigned without trimming or truncation in
                                   // this method.
                                   Value = dhdevMachineCfg.MachineName
                               }
                       };
        }

        #endregion

        #region DhdevSystemAttrCfg

        /// <summary>
        /// Converts system attributes of Dahua IPC device into collection of marshal
        /// objects
        /// </summary>
        /// <param name="dhdevSystemAttrCfg">System attributes</param>
        /// <returns>Marshal object</returns>
        public static MarshalDeviceSettingCollection ConvertTo(this DhdevSystemAttrCfg dhdevSystemAttrCfg)
        {
            // Builds three entries from the system attributes, all flagged true. Update has no
            // overload for DhdevSystemAttrCfg, so nothing in this class writes these values back.
            return new MarshalDeviceSettingCollection()
                {
                    new MarshalDeviceSettingSingle<string>(
                        new DeviceSettingDescription(DeviceSettingsType.Common, CommonFieldType.DeviceType),
                        DeviceSettingsResources.DeviceSettings_DeviceTypeFieldName,
                        true)
                    {
                        // The raw netDeviceType goes through two steps.
                        // DahuaSdkImplementor.ConvertDeviceType first maps it to the program's
                        // device type, then ConverterHelper.ConvertDeviceTypeToString turns that
                        // into the displayed text. The alarm input and output counts that follow
                        // are copied as bytes without conversion.
                        Value =
                            ConverterHelper.ConvertDeviceTypeToString(
                                DahuaSdkImplementor.ConvertDeviceType(dhdevSystemAttrCfg.netDeviceType))
                    },
                    new MarshalDeviceSettingSingle<byte>(
                        new DeviceSettingDescription(DeviceSettingsType.Common, CommonFieldType.AlarmInputNum),
                        DeviceSettingsResources.DeviceSettings_AlarmInputNumFieldName,
                        true)
                    {
                        Value = dhdevSystemAttrCfg.byAlarmInNum
                    },
                    new MarshalDeviceSettingSingle<byte>(
                        new DeviceSettingDescription(DeviceSettingsType.Common, CommonFieldType.AlarmOutputNum),
                        DeviceSettingsResources.DeviceSettings_AlarmOutputNumFieldName,
                        true)
                        {
                            Value = dhdevSystemAttrCfg.byAlarmOutNum
                        }
                };
        }

        #endregion

        #region DhdevAutomtCfg

        /// <summary>
        /// Converts automatic settings of Dahua IPC device into collection of marshal
        /// objects
        /// </summary>
        /// <param name="dhdevAutomtCfg">Automatic settings</param>
        /// <returns>Marshal object</returns>
        public static MarshalDeviceSettingCollection ConvertTo(this DhdevAutomtCfg dhdevAutomtCfg)
        {
            // Builds the maintenance entries under DeviceSettingsType.Maintainance. Two of them
            // are enum-typed single values and one is a byte with an allowed range of 0 to 23.
            return new MarshalDeviceSettingCollection
                       {
                           new MarshalDeviceSettingSingle<AutoDeleteFilesType>(
                               new DeviceSettingDescription(
                                   DeviceSettingsType.Maintainance,
                                   MaintenanceFieldType.AutoDeleteFilesTime),
                               DeviceSettingsResources.DeviceSettings_AutoDeleteFilesTime,
                               false)
                               {
                                   // AutoDeleteFilesTime and AutoRebootDay are assigned directly
                                   // as AutoDeleteFilesType and RebootDayType, so the entry's
                                   // generic type must match those enums. Update casts to
                                   // MarshalDeviceSettingSingle of the same enum types.
                                   Value = dhdevAutomtCfg.AutoDeleteFilesTime
                               },
                           new MarshalDeviceSettingSingle<RebootDayType>(
                               new DeviceSettingDescription(
                                   DeviceSettingsType.Maintainance,
                                   MaintenanceFieldType.ByAutoRebootDay),
                               DeviceSettingsResources.DeviceSettings_AutoRebootDay,
                               false)
                               {
                                   Value = dhdevAutomtCfg.AutoRebootDay
                               },
                           new MarshalDeviceSettingSingleWithAllowedRange<byte>(
                               new DeviceSettingDescription(
                                   DeviceSettingsType.Maintainance,
                                   MaintenanceFieldType.AutoRebootTime),
                               DeviceSettingsResources.DeviceSettings_AutoRebootTime,
                               false)
                               {
                                   SelectedValue = dhdevAutomtCfg.AutoRebootTime,
                                   MinAllowedValue = 0,
                                   MaxAllowedValue = 23
                               }
                       };
        }

        #endregion

        #region DhdevVersionInfo

        /// <summary>
        /// Converts version info of Dahua IPC device into collection of marshal
        /// objects
        /// </summary>
        /// <param name="dhdevVersionInfo">Version info</param>
        /// <returns>Marshal object</returns>
        public static MarshalDeviceSettingCollection ConvertTo(this DhdevVersionInfo dhdevVersionInfo)
        {
            // Builds the serial number, model name and firmware version entries, all flagged true,
            // so Update never writes them back. The serial and model strings are copied as they
            // are.
            return new MarshalDeviceSettingCollection
                       {
                           new MarshalDeviceSettingSingle<string>(
                               new DeviceSettingDescription(
                                   DeviceSettingsType.Common,
                                   CommonFieldType.SerialNumber),
                               DeviceSettingsResources.DeviceSettings_SerialNumberFieldName,
                               true)
                               {
                                   // The firmware entry below joins SoftWareVersion and a dotted
                                   // number with a space. That number is unpacked from
                                   // SoftwareBuildDate: the top 16 bits, then bits 8–15, then bits
                                   // 0–7, with the last two zero-padded to two digits. For
                                   // example, 0x00050A0B gives 5, 10 and 11, so the value reads as
                                   // the version text followed by "5.10.11".
                                   Value = dhdevVersionInfo.DevSerialNo
                               },
                           new MarshalDeviceSettingSingle<string>(
                               new DeviceSettingDescription(DeviceSettingsType.Common, CommonFieldType.ModelName),
                               DeviceSettingsResources.DeviceSettings_DeviceModelFieldName,
                               true)
                               {
                                   Value = dhdevVersionInfo.DevDetailedType
                               },
                           new MarshalDeviceSettingSingle<string>(
                               new DeviceSettingDescription(
                                   DeviceSettingsType.Common,
                                   CommonFieldType.FirmwareVersion),
                               DeviceSettingsResources.DeviceSettings_FirmwareVersionFieldName,
                               true)
                               {
                                   Value =
                                       string.Format(
                                        "{0} {1}",
                                        dhdevVersionInfo.SoftWareVersion,
                                        string.Format(
                                            "{0}.{1:00}.{2:00}",
                                            (dhdevVersionInfo.SoftwareBuildDate & 0xffff0000) >> 16,
                                            (dhdevVersionInfo.SoftwareBuildDate & 0x0000ff00) >> 8, 
                                            dhdevVersionInfo.SoftwareBuildDate & 0x000000ff))
                               }
                       };
        }

        #endregion

        #region Update

        /// <summary>
        /// Updates network settings according to collection of marshal objects
        /// </summary>
        /// <param name="collection">Collection of marshal objects</param>
        /// <param name="dhdevNetCfg">Network settings</param>
        /// <returns>Updated network settings</returns>
        public static DhdevNetCfg Update(
            this MarshalDeviceSettingCollection collection,
            DhdevNetCfg dhdevNetCfg)
        {
            // Must match the index used by ConvertTo, so that values shown for the first interface
            // are written back to that same interface.
            const int etherNetIndex = 0;
            // Get looks the entry up by settings type and field type. The "as" cast yields null
            // both when the key is missing and when the entry has a different marshal type, and in
            // either case the DHCP bit is left untouched.
            var dhcp = collection.Get(DeviceSettingsType.Network, NetworkFieldType.Dhcp)
                       as MarshalDeviceSettingSingle<bool>;
            // A missing DHCP entry means Valid is not modified at all, rather than DHCP being
            // cleared.
            if (dhcp != null)
            {
                // The DHCP flag is bit 0x02 of Valid. Setting or clearing it leaves every other
                // bit of Valid as it was.
                if (dhcp.Value)
                {
                    // OR sets only bit 0x02. For example, Valid 0x01 becomes 0x03.
                    dhdevNetCfg.EtherNet[etherNetIndex].Valid |= EnableDhcp;
                }
                else
                {
                    // AND with 0xFD clears only bit 0x02. For example, Valid 0x03 becomes 0x01,
                    // and Valid 0x01 stays 0x01.
                    dhdevNetCfg.EtherNet[etherNetIndex].Valid &= DisableDhcp;
                }
            }

            // The IP, mask and gateway strings are each written to the first interface only when
            // their entry exists as MarshalDeviceSettingSingle of string. Each field is handled
            // independently of the others.
            var ip = collection.Get(DeviceSettingsType.Network, NetworkFieldType.Ip)
                     as MarshalDeviceSettingSingle<string>;
            // A null here leaves DevIPAddr with whatever the structure already held.
            if (ip != null)
            {
                // The string is copied as it stands; this method does no address parsing.
                dhdevNetCfg.EtherNet[etherNetIndex].DevIPAddr = ip.Value;
            }

            // Same lookup-and-cast pattern as the IP address, under NetworkFieldType.SubnetMask.
            var subnetMask = collection.Get(DeviceSettingsType.Network, NetworkFieldType.SubnetMask)
                             as MarshalDeviceSettingSingle<string>;
            // Skipped when the mask entry is absent or of another type.
            if (subnetMask != null)
            {
                // Writes the mask onto the first interface only.
                dhdevNetCfg.EtherNet[etherNetIndex].DevIPMask = subnetMask.Value;
            }

            // The gateway is looked up under NetworkFieldType.DefaultGateway, the key ConvertTo
            // uses for GatewayIP.
            var gateway = collection.Get(DeviceSettingsType.Network, NetworkFieldType.DefaultGateway)
                          as MarshalDeviceSettingSingle<string>;
            // Skipped when the gateway entry is absent or of another type.
            if (gateway != null)
            {
                // Writes the gateway onto the first interface only.
                dhdevNetCfg.EtherNet[etherNetIndex].GatewayIP = gateway.Value;
            }

            // The connection-related values are read from entries of
            // MarshalDeviceSettingSingleWithAllowedRange of ushort. The value comes from
            // SelectedValue, not from a Value property.
            var maxConnection = collection.Get(DeviceSettingsType.Connections, ConnectionFieldType.MaxConnections)
                                as MarshalDeviceSettingSingleWithAllowedRange<ushort>;
            // Skipped when the entry is absent or is not the ranged ushort type.
            if (maxConnection != null)
            {
                // SelectedValue is copied as it stands. This method does not compare it with
                // MinAllowedValue or MaxAllowedValue.
                dhdevNetCfg.TcpMaxConnectNum = maxConnection.SelectedValue;
            }

            // The TCP port key matches the one ConvertTo builds with the 1025–65535 range.
            var tcpPort = collection.Get(DeviceSettingsType.Connections, ConnectionFieldType.TcpPort)
                          as MarshalDeviceSettingSingleWithAllowedRange<ushort>;
            // Skipped when the TCP port entry is absent.
            if (tcpPort != null)
            {
                // Copied as it stands, like the other ranged values in this method.
                dhdevNetCfg.TcpPort = tcpPort.SelectedValue;
            }

            // The HTTP port key matches the one ConvertTo builds with the 1–65535 range.
            var httpPort = collection.Get(DeviceSettingsType.Connections, ConnectionFieldType.HttpPort)
                           as MarshalDeviceSettingSingleWithAllowedRange<ushort>;
            // Skipped when the HTTP port entry is absent.
            if (httpPort != null)
            {
                // HttpPort is also an input to ExtractWebAddress, so the web address derived later
                // follows this value.
                dhdevNetCfg.HttpPort = httpPort.SelectedValue;
            }

            // Returns the same dhdevNetCfg that was passed in, after the changes above. Fields
            // without a matching entry keep their incoming values.
            return dhdevNetCfg;
        }

        /// <summary>
        /// Updates DNS settings according to collection of marshal objects
        /// </summary>
        /// <param name="collection">Collection of marshal objects</param>
        /// <param name="dhdevDnsCfg">DNS settings</param>
        /// <returns>Updated DNS settings</returns>
        public static DhdevDnsCfg Update(
            this MarshalDeviceSettingCollection collection,
            DhdevDnsCfg dhdevDnsCfg)
        {
            // The primary DNS is read as MarshalDeviceSettingSingle of string, the type ConvertTo
            // uses for it.
            var primaryDns = collection.Get(DeviceSettingsType.Network, NetworkFieldType.PrimaryDns)
                             as MarshalDeviceSettingSingle<string>;
            // Skipped when the primary DNS entry is absent or of another type.
            if (primaryDns != null)
            {
                // The string is assigned without validation.
                dhdevDnsCfg.PrimaryIp = primaryDns.Value;
            }

            // The secondary DNS is handled independently, so a collection holding only one of the
            // two DNS entries updates only that one.
            var secondaryDns = collection.Get(DeviceSettingsType.Network, NetworkFieldType.SecondaryDns)
                               as MarshalDeviceSettingSingle<string>;
            // Skipped when the secondary DNS entry is absent.
            if (secondaryDns != null)
            {
                // The string is assigned without validation.
                dhdevDnsCfg.SecondaryIp = secondaryDns.Value;
            }

            // Returns the received structure with any DNS changes applied.
            return dhdevDnsCfg;
        }

        /// <summary>
        /// Updates RTSP settings according to collection of marshal objects
        /// </summary>
        /// <param name="collection">Collection of marshal objects</param>
        /// <param name="dhdevRtspCfg">RTSP settings</param>
        /// <returns>Updated RTSP settings</returns>
        public static DhdevRtspCfg Update(
            this MarshalDeviceSettingCollection collection,
            DhdevRtspCfg dhdevRtspCfg)
        {
            // Reads the RTSP port from the ranged ushort entry built by ConvertTo for
            // DhdevRtspCfg.
            var validSetting =
                collection.Get(DeviceSettingsType.Connections, ConnectionFieldType.RtspPort) as
                MarshalDeviceSettingSingleWithAllowedRange<ushort>;
            // When the RTSP entry is missing or of another type, Port keeps its incoming value.
            if (validSetting != null)
            {
                // SelectedValue is copied as it stands, without a check against the 554–65535
                // range set in ConvertTo.
                dhdevRtspCfg.Port = validSetting.SelectedValue;
            }

            // Returns the received RTSP structure.
            return dhdevRtspCfg;
        }

        /// <summary>
        /// Updates machine settings according to collection of marshal objects
        /// </summary>
        /// <param name="collection">Collection of marshal objects</param>
        /// <param name="dhdevMachineCfg">Machine settings</param>
        /// <returns>Updated machine settings</returns>
        public static DhdevMachineCfg Update(
            this MarshalDeviceSettingCollection collection,
            DhdevMachineCfg dhdevMachineCfg)
        {
            // The name must be a MarshalDeviceSettingLimitedLengthString. An entry under the same
            // key but of another type is ignored.
            var machineName =
                collection.Get(DeviceSettingsType.Common, CommonFieldType.Name)
                as MarshalDeviceSettingLimitedLengthString;
            // Skipped when no matching name entry exists.
            if (machineName != null)
            {
                // Value is assigned as it stands; this method does not apply the 32-character
                // limit.
                dhdevMachineCfg.MachineName = machineName.Value;
            }

            // Returns the received machine structure.
            return dhdevMachineCfg;
        }

        /// <summary>
        /// Updates automatic settings according to collection of marshal objects
        /// </summary>
        /// <param name="collection">Collection of marshal objects</param>
        /// <param name="dhdevAutomtCfg">Automatic settings</param>
        /// <returns>Updated automatic settings</returns>
        public static DhdevAutomtCfg Update(
            this MarshalDeviceSettingCollection collection,
            DhdevAutomtCfg dhdevAutomtCfg)
        {
            // The three maintenance values are each optional and are updated independently under
            // DeviceSettingsType.Maintainance.
            var autoDeleteFilesTime =
                collection.Get(DeviceSettingsType.Maintainance, MaintenanceFieldType.AutoDeleteFilesTime) as
                MarshalDeviceSettingSingle<AutoDeleteFilesType>;
            // Skipped when the auto-delete entry is absent or its generic type is not
            // AutoDeleteFilesType.
            if (autoDeleteFilesTime != null)
            {
                // The enum value is copied directly.
                dhdevAutomtCfg.AutoDeleteFilesTime = autoDeleteFilesTime.Value;
            }

            // The reboot day is looked up under MaintenanceFieldType.ByAutoRebootDay, the key
            // ConvertTo uses.
            var autoRebootDay =
                collection.Get(DeviceSettingsType.Maintainance, MaintenanceFieldType.ByAutoRebootDay) as
                MarshalDeviceSettingSingle<RebootDayType>;
            // Skipped when the reboot-day entry is absent or not of RebootDayType.
            if (autoRebootDay != null)
            {
                // The enum value is copied directly.
                dhdevAutomtCfg.AutoRebootDay = autoRebootDay.Value;
            }

            // The reboot time uses the ranged byte type, so its value is taken from SelectedValue.
            var autoRebootTime =
                collection.Get(DeviceSettingsType.Maintainance, MaintenanceFieldType.AutoRebootTime) as
                MarshalDeviceSettingSingleWithAllowedRange<byte>;
            // Skipped when the reboot-time entry is absent or of another type.
            if (autoRebootTime != null)
            {
                // Copied as it stands, without a check against the 0–23 range set in ConvertTo.
                dhdevAutomtCfg.AutoRebootTime = autoRebootTime.SelectedValue;
            }

            // Returns the received structure with whichever maintenance values were present
            // applied.
            return dhdevAutomtCfg;
        }

        #endregion
    }
}
