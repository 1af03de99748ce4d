using System.Collections.Generic;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding
{
    /// <summary>
    /// Nodes that stand for a set of channels.
    /// </summary>
    public interface INodeChannels
    {
        /// <summary>
        /// Каналы, входящие в нод
        /// </summary>
        List<clChannel> Channels { get; }
    }
}
