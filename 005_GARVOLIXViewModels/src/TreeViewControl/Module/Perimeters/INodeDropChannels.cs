/*
 * Pairs one config server with the list of clChannel objects that a node carries.
 */
using System.Collections.Generic;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters
{
    public interface INodeDropChannels
    {
        clConfigServer Server { get; }
        List<clChannel> Channels { get; }
    }
}
