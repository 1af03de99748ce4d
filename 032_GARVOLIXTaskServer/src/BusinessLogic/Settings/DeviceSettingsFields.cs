/*
 * Holds the fixed table of which field identifiers belong to each settings group and rejects any
 * pair not in it. The static constructor fills the device-group table once, before first use. The
 * public check dispatches on the group's enum type to the matching private overload, which throws
 * rather than returning a result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GARVOLIX.TaskServer.BusinessLogic.Settings.Enums;

namespace GARVOLIX.TaskServer.BusinessLogic.Settings
{
    static class DeviceSettingsFields
    {
        #region Static Fields

        /// <summary>
        /// Keyed by group; each list holds the field enum values allowed under that group. Entries
        /// are added only in the static constructor.
        /// </summary>
        private static readonly Dictionary<DeviceSettingsType, List<System.Enum>> DeviceSettings;
        private static readonly Dictionary<ChannelSettingsType, List<System.Enum>> ChannelSettings;

        #endregion

        #region Constructor

        static DeviceSettingsFields()
        {
            DeviceSettings = new Dictionary<DeviceSettingsType, List<Enum>>();

            var common = new List<Enum>
            {
                CommonFieldType.Name,
                CommonFieldType.DeviceType,
                CommonFieldType.SerialNumber,
                CommonFieldType.ModelName,
                CommonFieldType.FirmwareVersion,
                CommonFieldType.AlarmInputNum,
                CommonFieldType.AlarmOutputNum,
                CommonFieldType.WebInterfaceAddress
            };

            DeviceSettings.Add(DeviceSettingsType.Common, common);

            var network = new List<Enum>
            {
                NetworkFieldType.IpVer,
                NetworkFieldType.Dhcp,
                NetworkFieldType.Ip,
                NetworkFieldType.SubnetMask,
                NetworkFieldType.DefaultGateway,
                NetworkFieldType.PrimaryDns,
                NetworkFieldType.SecondaryDns
            };

            DeviceSettings.Add(DeviceSettingsType.Network, network);

            var connections = new List<Enum>
            {
                ConnectionFieldType.MaxConnections,
                ConnectionFieldType.TcpPort,
                ConnectionFieldType.HttpPort,
                ConnectionFieldType.RtspPort
            };

            DeviceSettings.Add(DeviceSettingsType.Connections, connections);

            ChannelSettings = new Dictionary<ChannelSettingsType, List<Enum>>();
        }

        #endregion

        /// <summary>
        /// A null group, or a group of any enum type other than the two settings types, matches
        /// neither is test and ends in the bare ArgumentException.
        /// </summary>
        public static void ThrowIfCheckFailed(Enum group, Enum field)
        {
            if (group is DeviceSettingsType)
            {
                ThrowIfCheckFailed((DeviceSettingsType) group, field);
            }
            else if (group is ChannelSettingsType)
            {
                ThrowIfCheckFailed((ChannelSettingsType) group, field);
            }
            else
            {
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when the group has no list, and ArgumentException
        /// when the field is not in it. Any relies on the boxed enum's Equals, which requires both
        /// the same enum type and the same value. So ConnectionFieldType.TcpPort under Network
        /// fails even if its number matches a Network field, and a null field always fails.
        /// </summary>
        private static void ThrowIfCheckFailed(DeviceSettingsType deviceSetting, Enum field)
        {
            if (!DeviceSettings.ContainsKey(deviceSetting))
            {
                throw new ArgumentOutOfRangeException("deviceSetting", "Для данного deviceSetting нету ключа в словаре");
            }

            if (!DeviceSettings[deviceSetting].Any(f => f.Equals(field)))
            {
                throw new ArgumentException("Аргументу field соответствует другое значение в словаре", "field");
            }
        }

        private static void ThrowIfCheckFailed(ChannelSettingsType channelSetting, Enum field)
        {
            if (!ChannelSettings.ContainsKey(channelSetting))
            {
                throw new ArgumentOutOfRangeException("channelSetting", "Для данного channelSetting нету ключа в словаре");
            }

            if (!ChannelSettings[channelSetting].Any(f => f.Equals(field)))
            {
                throw new ArgumentException("Аргументу field соответствует другое значение в словаре", "field");
            }
        }
    }
}
