/*
 * Wraps one device as a group-configuration item, taking its server and target Guid from the
 * wrapped device.
 */
using System;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.Configs.ConfigDevices.GroupConfig.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.GroupConfig
{
    class GroupConfigDeviceVm : GroupConfigItemBaseVm, IGroupConfigDeviceVm
    {
        readonly clDevice _device;

        public GroupConfigDeviceVm(clDevice device)
        {
            _device = device;
        }

        public override clConfigServer Server
        {
            get { return _device.Server; }
        }

        public override clDevice Device
        {
            get { return _device; }
        }

        public override clChannel Channel
        {
            // A device entry sits above channels, so it never reports a channel.
            get { return null; }
        }

        public override Guid TargetGuid
        {
            get { return Device.Guid; }
        }
    }
}
