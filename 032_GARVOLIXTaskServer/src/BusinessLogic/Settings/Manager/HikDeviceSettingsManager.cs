using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.SdkEntities.DeviceOriented;
using GARVOLIX.SdkEntities.DeviceOriented.HikVision;
using GARVOLIX.SdkWrapper.Hik;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Converter.Hik;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Enums;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Holder;
using GARVOLIX.TaskServer.BusinessLogic.Settings.MarshalObjects;

namespace GARVOLIX.TaskServer.BusinessLogic.Settings.Manager
{
    /// <summary>
    /// Менеджер настроек устройства для устройств Hikvision
    /// </summary>
    internal class HikDeviceSettingsManager : DeviceSettingsManager
    {
        /// <summary>
        /// Конструктор нового объекта для устройства
        /// </summary>
        /// <param name="device">Устройство</param>
        public HikDeviceSettingsManager(IDevice device)
            : base(device)
        {
        }

        /// <summary>
        /// Обработчик загрузки/выгрузки настроек
        /// </summary>
        /// <param name="holder"></param>
        /// <returns></returns>
        public override IDeviceSettingsManager CreateManager(DeviceSettingsHolder holder)
        {
            // Each call builds a new handler bound to the given holder, while the device always
            // comes from this manager.
            return new HikDeviceSettingsManagerInternal(holder, Device);
        }

        /// <summary>
        /// Обработчик настроек устройств для устройств Hikvision
        /// </summary>
        private class HikDeviceSettingsManagerInternal : DeviceSettingsManagerInternalBase, IDeviceSettingsManager
        {
            /// <summary>
            /// Конструктор нового объекта для устройства
            /// </summary>
            /// <param name="holder">Контейнер настроек устройства</param>
            /// <param name="device">Устройство</param>
            public HikDeviceSettingsManagerInternal(DeviceSettingsHolder holder, IDevice device)
                : base(holder, device)
            {
            }

            /// <summary>
            /// Загрузка настроек со сервера Hik
            /// </summary>
            /// <param name="types">Типы необходимых для загрузки настроек</param>
            public void Load(HashSet<DeviceSettingsType> types)
            {
                // The set holds each type at most once, but Network and Connections both call
                // LoadNetworkSettings, so asking for both reads the same structures from the
                // device twice.
                foreach (var type in types)
                {
                    switch (type)
                    {
                        case DeviceSettingsType.Common:
                            LoadCommonSettings();
                            break;
                        case DeviceSettingsType.Network:
                            LoadNetworkSettings();
                            break;
                        case DeviceSettingsType.Archive:
                            // Настроек архива нет. Для Hik работа с архивом идет по SDK, так как получить эти настройки можно непосредственно из архива.
                            break;
                        case DeviceSettingsType.Connections:
                            LoadNetworkSettings();
                            break;
                        case DeviceSettingsType.DateTimeDstNtp:
                            break;
                        case DeviceSettingsType.Maintainance:
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }

            /// <summary>
            /// Загрузка общих настроек устройства
            /// </summary>
            private void LoadCommonSettings()
            {
                // Every SDK call here uses only the first device connection. FirstOrDefault yields
                // null when the device has none, and that null goes to the SDK as is.
                var netDvrDeviceCfgV40 = HikSdkImplementor.Instance.GetDeviceSettings(Device.DeviceConnections.FirstOrDefault());
                holder.AddStructure(Device.DeviceGuid, netDvrDeviceCfgV40);

                // Common settings also store the network structure, so a Common load alone leaves
                // a NetDvrNetCfgV30 in the holder.
                var netDvrNetCfgV30 = HikSdkImplementor.Instance.GetNetworkSettings(Device.DeviceConnections.FirstOrDefault());
                holder.AddStructure(Device.DeviceGuid, netDvrNetCfgV30);
            }

            /// <summary>
            /// Загрузка настроек сети
            /// </summary>
            private void LoadNetworkSettings()
            {
                var netDvrNetCfgV30 = HikSdkImplementor.Instance.GetNetworkSettings(Device.DeviceConnections.FirstOrDefault());
                holder.AddStructure(Device.DeviceGuid, netDvrNetCfgV30);

                var netDvrRtspCfg = HikSdkImplementor.Instance.GetRtspSettings(Device.DeviceConnections.FirstOrDefault());
                holder.AddStructure(Device.DeviceGuid, netDvrRtspCfg);
            }

            /// <summary>
            /// Установка настроек на устройство
            /// </summary>
            /// <param name="settings">Передаваемые настройки</param>
            public void SendForDevice(MarshalDeviceSettingCollection settings)
            {
                // Distinct sends each group once per call, however many settings belong to it.
                // OfType drops nulls and values of other enum types, such as ChannelSettingsType,
                // so those settings are never sent here.
                foreach (var type in settings
                    .Select(
                        marshalDeviceSettingBase => marshalDeviceSettingBase.DeviceSettingDescription.SettingsType)
                    .Distinct()
                    .OfType<DeviceSettingsType>())
                {
                    // There is no default branch, so unknown group values are skipped silently,
                    // unlike in Load, which throws.
                    switch (type)
                    {
                        case DeviceSettingsType.Common:
                            SendCommonSettingsForDevice(settings);
                            break;
                        case DeviceSettingsType.Network:
                            SendNetworkSettingsForDevice(settings);
                            break;
                        case DeviceSettingsType.Archive:
                            // Настроек архива нет. Для Hik работа с архивом идет по SDK, так как получить эти настройки можно непосредственно из архива.
                            break;
                        // Network and Connections both send the network and RTSP structures. A
                        // collection that holds both groups writes them to the device twice.
                        case DeviceSettingsType.Connections:
                            SendNetworkSettingsForDevice(settings);
                            break;
                        case DeviceSettingsType.DateTimeDstNtp:
                            break;
                        case DeviceSettingsType.Maintainance:
                            break;
                    }
                }
            }

            /// <summary>
            /// Установка настроек для устройства
            /// </summary>
            /// <param name="settings">Настройки</param>
            private void SendCommonSettingsForDevice(MarshalDeviceSettingCollection settings)
            {
                // This reads the structure that Load put into the holder, so Load for a matching
                // type must come first. The holder is updated before the SDK call, so if that call
                // fails, the holder already holds values the device never got.
                var netDvrDeviceCfg = (NetDvrDeviceCfgV40)holder.GetStructure(Device.DeviceGuid, typeof(NetDvrDeviceCfgV40));
                netDvrDeviceCfg = HikConverter.Update(settings, netDvrDeviceCfg);
                holder.AddStructure(Device.DeviceGuid, netDvrDeviceCfg);
                HikSdkImplementor.Instance.SetDeviceSettings(Device.DeviceConnections.FirstOrDefault(), netDvrDeviceCfg);
            }

            /// <summary>
            /// Установка настроек сети для устройства
            /// </summary>
            /// <param name="settings">Настройки</param>
            private void SendNetworkSettingsForDevice(MarshalDeviceSettingCollection settings)
            {
                var netDvrNetCfg = (NetDvrNetCfgV30)holder.GetStructure(Device.DeviceGuid, typeof(NetDvrNetCfgV30));
                netDvrNetCfg = HikConverter.Update(settings, netDvrNetCfg);
                holder.AddStructure(Device.DeviceGuid, netDvrNetCfg);
                HikSdkImplementor.Instance.SetNetworkSettings(Device.DeviceConnections.FirstOrDefault(), netDvrNetCfg);

                // The same settings collection is applied to the RTSP structure. Each converter is
                // passed the whole collection.
                var netDvrRtspCfg = (NetDvrRtspCfg)holder.GetStructure(Device.DeviceGuid, typeof(NetDvrRtspCfg));
                netDvrRtspCfg = HikConverter.Update(settings, netDvrRtspCfg);
                holder.AddStructure(Device.DeviceGuid, netDvrRtspCfg);
                HikSdkImplementor.Instance.SetRtspSettings(Device.DeviceConnections.FirstOrDefault(), netDvrRtspCfg);
            }

            /// <summary>
            /// Загрузка настроек со сервера Hik
            /// </summary>
            /// <param name="channelGuid">Идентификатор канала устройства</param>
            /// <param name="types">Типы необходимых для загрузки настроек</param>
            public void Load(Guid channelGuid, HashSet<ChannelSettingsType> types)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Установка настроек на устройство
            /// </summary>
            /// <param name="channelGuid">Канал устройства</param>
            /// <param name="settings">Передаваемые настройки</param>
            public void SendForChannel(Guid channelGuid, MarshalDeviceSettingCollection settings)
            {
                throw new NotImplementedException();
            }
        }
    }
}
