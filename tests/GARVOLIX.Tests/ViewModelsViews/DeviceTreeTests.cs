using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using Xunit;

namespace GARVOLIX.Tests.ViewModelsViews
{
    /// <summary>
    /// The device tree as the tree view model builds it: a refresh merges the device list read
    /// from the perimeter into the nodes on show (TreeController -> TreeViewControlBaseVm.AddOrUpdate
    /// -> TreeHelper), the filter box hides what does not match (TreeFilterHelper).
    /// </summary>
    public class DeviceTreeTests
    {
        private static readonly clConfigServer Server = new clConfigServer { ServerId = "server-1" };

        private static NodeViewData DeviceNode(Guid guid, string name, params string[] channels)
        {
            var device = new clDevice(Server) { Guid = guid, Name = name };
            var node = new NodeViewData(new DeviceNodeData(Server, device), null, NodeStatus.CollapsedWithChildren);
            foreach (var channelName in channels)
            {
                var channel = new clChannel { Guid = Guid.NewGuid(), Name = channelName };
                node.Nodes.Add(new NodeViewData(new ChannelNodeData(Server, device, channel), null, NodeStatus.Empty) { Parent = node });
            }
            return node;
        }

        private static List<string> Captions(IEnumerable<NodeViewData> nodes)
        {
            return nodes.Select(node => node.NodeCaption).ToList();
        }

        // A refresh drops devices gone from the list, keeps the nodes of devices still there (with
        // their expansion) and inserts new devices in natural caption order.
        [Fact]
        public void RefreshMergesTheDeviceListIntoTheShownTree()
        {
            Guid cam2 = Guid.NewGuid(), cam10 = Guid.NewGuid(), old = Guid.NewGuid(), cam1 = Guid.NewGuid();
            var shown = new AsyncObservableCollection<NodeViewData>();
            var helper = new TreeHelper();
            helper.AddOrUpdate(shown, new List<NodeViewData> { DeviceNode(cam10, "Cam 10"), DeviceNode(old, "Old"), DeviceNode(cam2, "Cam 2") }, true);
            Assert.Equal(new[] { "Cam 2", "Cam 10", "Old" }, Captions(shown));

            var keptNode = shown[0];
            keptNode.IsExpanded = true;

            helper.AddOrUpdate(shown, new List<NodeViewData> { DeviceNode(cam10, "Cam 10"), DeviceNode(cam2, "Cam 2"), DeviceNode(cam1, "Cam 1") }, true);

            Assert.Equal(new[] { "Cam 1", "Cam 2", "Cam 10" }, Captions(shown));
            Assert.Same(keptNode, shown[1]);
            Assert.True(shown[1].IsExpanded);
        }

        // A node added with a parent (a new folder or channel under the selected node) goes under
        // the parent the tree holds, found by its data, not under the copy it was built with.
        [Fact]
        public void NodeWithParentIsAddedUnderTheTreesParentNode()
        {
            var deviceGuid = Guid.NewGuid();
            var shown = new AsyncObservableCollection<NodeViewData> { DeviceNode(deviceGuid, "Gate", "Lane 2", "Lane 10") };

            var parentCopy = DeviceNode(deviceGuid, "Gate");
            var device = ((DeviceNodeData)parentCopy.NodeData).Device;
            var lane3 = new clChannel { Guid = Guid.NewGuid(), Name = "Lane 3" };
            var added = new NodeViewData(new ChannelNodeData(Server, device, lane3), null, NodeStatus.Empty) { Parent = parentCopy };
            new TreeHelper().AddOrUpdate(shown, added, true);

            Assert.Single(shown);
            Assert.Equal(new[] { "Lane 2", "Lane 3", "Lane 10" }, Captions(shown[0].Nodes));
            Assert.Same(shown[0], added.Parent);
            Assert.Same(shown[0], TreeHelper.GetNodeByData(shown, added.NodeData).Parent);
        }

        // The filter matches captions case-insensitively; a device stays visible when one of its
        // channels matches, the whole subtree of a matching device stays visible, and filters
        // shorter than two characters show everything.
        [Theory]
        [InlineData("yard", "Yard", "Yard/Pool")]
        [InlineData("LANE 1", "Gate", "Gate/Lane 1")]
        [InlineData("gate", "Gate", "Gate/Lane 1,Gate/Lane 2")]
        [InlineData("g", "Gate,Yard", "Gate/Lane 1,Gate/Lane 2,Yard/Pool")]
        public void FilterShowsMatchingNodesWithTheirDevices(string filter, string visibleDevices, string visibleChannels)
        {
            var tree = new AsyncObservableCollection<NodeViewData>
            {
                DeviceNode(Guid.NewGuid(), "Gate", "Lane 1", "Lane 2"),
                DeviceNode(Guid.NewGuid(), "Yard", "Pool")
            };

            TreeFilterHelper.ApplyFilter(tree, filter);

            Assert.Equal(visibleDevices.Split(','), tree.Where(node => node.IsVisible).Select(node => node.NodeCaption));
            Assert.Equal(visibleChannels.Split(','),
                tree.SelectMany(device => device.Nodes.Where(channel => channel.IsVisible)
                                                      .Select(channel => device.NodeCaption + "/" + channel.NodeCaption)));
        }

        // A node built collapsed "with fake node" gets a placeholder child, which the partial
        // refresh takes as "children not loaded yet" and skips; an empty node shows no expander.
        [Fact]
        public void CollapsedNodeGetsAPlaceholderChildAndEmptyNodeNoExpander()
        {
            var creator = new TreeNodeCreator();
            var collapsed = creator.CreateNode(null, new NodeViewData(new DeviceNodeData(Server, new clDevice(Server) { Name = "Gate" }), null, NodeStatus.CollapsedWithFakeNode));
            var empty = creator.CreateNode(null, new NodeViewData(new DeviceNodeData(Server, new clDevice(Server) { Name = "Yard" }), null, NodeStatus.Empty));

            Assert.True(TreeHelper.TestForFakeSubnode(collapsed));
            Assert.True(collapsed.HasItems);
            Assert.False(TreeHelper.TestForFakeSubnode(empty));
            Assert.False(empty.HasItems);
        }
    }
}
