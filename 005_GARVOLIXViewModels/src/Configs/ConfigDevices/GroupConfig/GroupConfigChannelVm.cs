/*
 * Presents one channel as a group-config item, taking the server, device and target GUID from that
 * channel and its coupled device rather than storing them separately.
 */
using System;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.Configs.ConfigDevices.GroupConfig.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.GroupConfig
{
  class GroupConfigChannelVm : GroupConfigItemBaseVm, IGroupConfigChannelVm
  {
    private readonly clChannel _channel;

    public GroupConfigChannelVm(clChannel channel)
    {
      _channel = channel;
    }

    public override clConfigServer Server
    {
      // Read through the coupled device on every access, so it follows that device's server.
      get { return Channel.CoupledDevice.Server; }
    }

    public override clDevice Device
    {
      get { return Channel.CoupledDevice; }
    }

    public override clChannel Channel
    {
      get { return _channel; }
    }

    public override Guid TargetGuid
    {
      // The channel's own GUID, not the device's, identifies this item.
      get { return Channel.Guid; }
    }
  }
}
