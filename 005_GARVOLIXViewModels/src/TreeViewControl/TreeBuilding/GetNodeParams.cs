/*
 * Bundles the node data to rebuild, its provider context and an enable flag that defaults to true.
 * All three fields are read-only after construction.
 */
using GARVOLIX.MarshalObjects;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding
{
    public class GetNodeParams
    {
        public readonly ItemData NodeData;
        public readonly NodeProviderData Provider;
        public readonly bool IsEnable;

        public GetNodeParams(ItemData nodeData, NodeProviderData provider, bool isEnable = true)
        {
            this.NodeData = nodeData;
            Provider = provider;
            IsEnable = isEnable;
        }
    }
}
