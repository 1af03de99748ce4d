/*
 * Exposes a name, a caption, a date and a clChannel for a video channel node.
 */
using System;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface
{
    public interface INodeVideoChannel
    {
        string Name { get; }
        clChannel Channel { get; }
        DateTime Date { get; }
        string Caption { get; }
    }
}
