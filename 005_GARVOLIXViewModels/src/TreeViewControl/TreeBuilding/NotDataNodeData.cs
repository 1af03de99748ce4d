/*
 * Marker data type for the placeholder built by NodeViewData.GetEmptyNode.
 */
using GARVOLIX.MarshalObjects;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding {
    public class NotDataNodeData: ItemData { }
}
