/*
 * Reads and writes network and port settings of Sunell devices through the Sunell SDK singleton.
 * CreateManager hands out a private handler bound to a settings holder and the device. Load
 * fetches SDK structures for the requested groups and stores them in the holder under the device
 * GUID. SendForDevice later reads those cached structures, merges the incoming values in with
 * SunellConverter, stores the result back and pushes it to the device, so a send expects an
 * earlier Load of the same groups on the same holder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.SdkEntities.DeviceOriented;
using GARVOLIX.SdkEntities.DeviceOriented.Sunell;
using GARVOLIX.SdkWrapper.Sunell;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Converter.Sunell;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Enums;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Holder;
using GARVOLIX.TaskServer.BusinessLogic.Settings.MarshalObjects;

namespace GARVOLIX.TaskServer.BusinessLogic.Settings.Manager
{
    /// <summary>
    /// Менеджер настроек устройства для устройств Sunell
    /// </summary>
    internal class SunellDeviceSettingsManager : DeviceSettingsManager
    {
        /// <summary>
        /// Конструктор нового объекта для устройства
        /// </summary>
        /// <param name="device">Устройство</param>
        public SunellDeviceSettingsManager(IDevice device)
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
            // Each call builds a fresh handler around the given holder, so the cache it reads and
            // writes belongs to that holder rather than to this manager.
            return new SunellDeviceSettingsManagerInternal(holder, Device);
        }

        /// <summary>
        /// Обработчик настроек устройств для устройств Sunell
        /// </summary>
        private class SunellDeviceSettingsManagerInternal : DeviceSettingsManagerInternalBase, IDeviceSettingsManager
        {
            public SunellDeviceSettingsManagerInternal(DeviceSettingsHolder holder, IDevice device)
                : base(holder, device)
            {
            }

            /// <summary>
            /// Walks every requested group; each SDK call uses the device's first connection, or
            /// null when the device has none.
            /// </summary>
            public void Load(HashSet<DeviceSettingsType> types)
            {
                foreach (var type in types)
                {
                    switch (type)
                    {
                        // Common, Archive, DateTimeDstNtp and Maintainance are accepted but load
                        // nothing here, so the holder gains no structure for them.
                        case DeviceSettingsType.Common:
                            break;
                        case DeviceSettingsType.Network:
                            {
                                // Network loads both the host network structure and the port
                                // structure, because the matching send case reads and writes both.
                                var hostNetworkParam = SunellSdkImplementor.Instance.GetNetworkSettings(Device.DeviceConnections.FirstOrDefault());
                                holder.AddStructure(Device.DeviceGuid, hostNetworkParam);

                                var devicePortParam = SunellSdkImplementor.Instance.GetDevicePortSettings(Device.DeviceConnections.FirstOrDefault());
                                holder.AddStructure(Device.DeviceGuid, devicePortParam);
                            }
                            break;
                        case DeviceSettingsType.Archive:
                            break;
                        case DeviceSettingsType.DateTimeDstNtp:
                            break;
                        case DeviceSettingsType.Maintainance:
                            break;
                        // Connections loads only the port structure; when Network is also
                        // requested, the port structure is fetched and added twice.
                        case DeviceSettingsType.Connections:
                            {
                                var devicePortParam = SunellSdkImplementor.Instance.GetDevicePortSettings(Device.DeviceConnections.FirstOrDefault());
                                holder.AddStructure(Device.DeviceGuid, devicePortParam);
                            }
                            break;
                        // A value outside the declared members, such as one cast from an integer,
                        // stops the load with an exception; groups handled before it are not
                        // undone here.
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }

            public void SendForDevice(MarshalDeviceSettingCollection settings)
            {
                // Groups to send come from the settings themselves: Distinct drops repeats and
                // OfType keeps only DeviceSettingsType values, so channel-group settings in the
                // same collection are skipped.
                foreach (var type in settings
                    .Select(
                        marshalDeviceSettingBase => marshalDeviceSettingBase.DeviceSettingDescription.SettingsType)
                    .Distinct()
                    .OfType<DeviceSettingsType>())
                {
                    // There is no default branch here, unlike Load, so an undeclared group value
                    // is ignored rather than rejected.
                    switch (type)
                    {
                        case DeviceSettingsType.Common:
                            break;
                        case DeviceSettingsType.Network:
                            {
                                // The converter receives the whole collection plus the cached
                                // structure and returns the updated one, which is stored back
                                // before the SDK call; if that call fails, the holder already
                                // holds the new values.
                                var hostNetworkParam = (HostNetworkParam)holder.GetStructure(Device.DeviceGuid, typeof(HostNetworkParam));
                                hostNetworkParam = SunellConverter.Update(settings, hostNetworkParam);
                                holder.AddStructure(Device.DeviceGuid, hostNetworkParam);
                                SunellSdkImplementor.Instance.SetNetworkSettings(Device.DeviceConnections.FirstOrDefault(), hostNetworkParam);

                                // With both Network and Connections present, the port structure is
                                // updated and sent twice.
                                var devicePortParam = (DevicePortParam)holder.GetStructure(Device.DeviceGuid, typeof(DevicePortParam));
                                devicePortParam = SunellConverter.Update(settings, devicePortParam);
                                holder.AddStructure(Device.DeviceGuid, devicePortParam);
                                SunellSdkImplementor.Instance.SetDevicePortSettings(Device.DeviceConnections.FirstOrDefault(), devicePortParam);
                            }
                            break;
                        case DeviceSettingsType.Archive:
                            break;
                        case DeviceSettingsType.DateTimeDstNtp:
                            break;
                        case DeviceSettingsType.Maintainance:
                            break;
                        // Sends only the port structure, in the same read, update, store, send
                        // order as Network.
                        case DeviceSettingsType.Connections:
                            {
                                var devicePortParam = (DevicePortParam)holder.GetStructure(Device.DeviceGuid, typeof(DevicePortParam));
                                devicePortParam = SunellConverter.Update(settings, devicePortParam);
                                holder.AddStructure(Device.DeviceGuid, devicePortParam);
                                SunellSdkImplementor.Instance.SetDevicePortSettings(Device.DeviceConnections.FirstOrDefault(), devicePortParam);
                            }
                            break;
                    }
                }
            }

            public void Load(Guid channelGuid, HashSet<ChannelSettingsType> types)
            {
                throw new NotImplementedException();
            }

            public void SendForChannel(Guid channelGuid, MarshalDeviceSettingCollection settings)
            {
                throw new NotImplementedException();
            }
        }
    }
}
