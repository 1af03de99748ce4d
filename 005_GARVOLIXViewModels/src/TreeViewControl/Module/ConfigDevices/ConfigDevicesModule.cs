/*
 * Config-devices tree module: for any tab it hands out a new BasicScenario as the node provider,
 * reports a fixed ID, and refuses direct node requests.
 */
using System;
using System.Collections.ObjectModel;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ConfigDevices
{
    public class ConfigDevicesModule : ModuleBase
    {
        public override INodeProvider GetNodeProvider(Guid tabGuid)
        {
            return new BasicScenario();
        }
        public override string ID
        {
            get { return "ConfigDevicesModule"; }
        }

        public override ObservableCollection<NodeViewData> GetNodes(NodeViewData nodeViewData)
        {
            // Every call throws; children have to be fetched through the provider that
            // GetNodeProvider returns.
            throw new NotSupportedException();
        }
    }
}
