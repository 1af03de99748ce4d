/*
 * Marker data type; TreeNodeCreator gives children of such nodes a null Parent.
 */
using GARVOLIX.MarshalObjects;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding {
    public class RootNodeData : ItemData { }
}
