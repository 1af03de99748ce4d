/*
 * Contract for the device-configuration main tab, which pairs an individual-device view-model with
 * a group-configuration view-model.
 */
using System;
using GARVOLIX.ViewModels.Configs.ConfigDevices.IndividualConfig.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigDevices.GroupConfig.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.Interfaces
{
    public interface IConfigDevicesVm : ITabMain
    {
        /// <summary>
        /// Вью-модель индивидуальной настройки устройств
        /// </summary>
        IIndividualConfigDevicesVm IndividualConfigDevicesVm { get; }

        /// <summary>
        /// Вью-модель групповой настройки устройств
        /// </summary>
        IGroupConfigDevicesVm GroupConfigDevicesVm { get; }

        /// <summary>
        /// This is read-only, so implementations decide when switching between the two tabs is
        /// allowed.
        /// </summary>
        bool IsAllowedSwitchTabs { get; }

        event EventHandler IndividualSettingsOpen;
    }
}
