/*
 * Entry point for reading and saving a channel's settings through per-device managers and
 * builders. Both channel paths first resolve the owning device from the channel GUID, then ask the
 * manager helper for that device's manager. All of them share the singleton DeviceSettingsHolder.
 */
using System;

using System.Collections.Generic;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Builder;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Enums;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Holder;
using GARVOLIX.TaskServer.BusinessLogic.Settings.Manager;
using GARVOLIX.TaskServer.BusinessLogic.Settings.MarshalObjects;

namespace GARVOLIX.TaskServer.BusinessLogic.Settings.Facade
{
    public class DeviceSettingsFacade : IDeviceSettingsFacade
    {
        #region Fields

        private readonly DeviceSettingsManagerHelper _deviceSettingsManagerHelper;
        private readonly DeviceSettingsBuilderHelper _deviceSettingsBuilderHelper;
        private readonly ISystemPerimeter _systemPerimeter;

        #endregion

        #region Constructor

        public DeviceSettingsFacade(DeviceSettingsManagerHelper deviceSettingsManagerHelper, DeviceSettingsBuilderHelper deviceSettingsBuilderHelper, ISystemPerimeter systemPerimeter)
        {
            _deviceSettingsManagerHelper = deviceSettingsManagerHelper;
            _deviceSettingsBuilderHelper = deviceSettingsBuilderHelper;
            _systemPerimeter = systemPerimeter;
        }

        #endregion

        #region Methods

        public MarshalDeviceSettings GetForDevice(Guid deviceGuid, HashSet<DeviceSettingsType> types)
        {
            return null;
        }

        public void SaveForDevice(Guid deviceId, MarshalDeviceSettings settings)
        {
        }

        public MarshalDeviceSettings GetForChannel(Guid channelGuid, HashSet<ChannelSettingsType> types)
        {
            var deviceGuid = _deviceSettingsManagerHelper.GetDeviceGuidByChannelGuid(channelGuid);
            var manager = _deviceSettingsManagerHelper.GenerateManager(deviceGuid);

            // Load runs against the shared holder before the builder is created with that same
            // instance, so the builder starts only after Load has finished with it.
            manager.Load(channelGuid, types, DeviceSettingsHolder.Instance);

            var builder = _deviceSettingsBuilderHelper.GenerateBuilder(deviceGuid, channelGuid, DeviceSettingsHolder.Instance);
            IDeviceSettingsDirector director = new DeviceSettingsDirector(builder);
            // GenerateSettings receives the same types that were passed to Load, and GetResult is
            // read from this same director afterwards.
            director.GenerateSettings(types);

            return director.GetResult();
        }

        public void SaveForChannel(Guid channelGuid, MarshalDeviceSettings settings)
        {
            var deviceGuid = _deviceSettingsManagerHelper.GetDeviceGuidByChannelGuid(channelGuid);
            var manager = _deviceSettingsManagerHelper.GenerateManager(deviceGuid);

            // Only the Settings member of the argument is passed on, so a null settings argument
            // throws NullReferenceException here.
            manager.SendForChannel(channelGuid, settings.Settings, DeviceSettingsHolder.Instance);
        }

        #endregion
    }
}
