/*
 * Handles the reconnect command: it takes the first channel of an item that implements
 * INodeDropChannels, starts a server reconnect task for it, then raises a reconnect event for that
 * channel. Items without the interface, or without channels, are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Devices;
using GARVOLIX.ViewModels.Surveillance.Channels;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.Commands.ReconnectChannel
{
    public class ReconnectChannelHandler:ICommandHandler
    {
        #region public

        public bool CanExecute(ItemData data)
        {
          return true;
        }

        public void Execute(ITreeViewControlVm treeControlVm, ItemData data)
        {

            clChannel channel = GetChannel(data);
            if (channel != null)
            {
                // Both the main stream and ExtraStream1 are reconnected.
                List<MarshalStreamTypes> types = new List<MarshalStreamTypes>()
                                                 {
                                                     MarshalStreamTypes.ExtraStream1,
                                                     MarshalStreamTypes.MainStream
                                                 };
                // The task is addressed by the channel's server ID and receives the channel as
                // built by CreateMarshal(false).
                ChannelReconnectServerTask.RunAsync(channel.Server.ServerId, channel.CreateMarshal(false), types);
                // Listeners are notified with the same channel object.
                ReconnectEventProducer.Instance.ProduceEvent(channel);
            }

        }

        #endregion

        #region private

        private clChannel GetChannel(ItemData data)
        {
            INodeDropChannels nd = GetNode(data);
            if (nd != null)
            {
                // Only the first channel is used; a node with an empty channel list yields null.
                return nd.Channels.FirstOrDefault();
            }

            return null;
        }

        private INodeDropChannels GetNode(ItemData data)
        {
            // Type test only; any other item type gives null.
            return data as INodeDropChannels;
        }

        #endregion
    }
}
