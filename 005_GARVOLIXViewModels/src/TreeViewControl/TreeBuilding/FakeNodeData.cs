/*
 * Item data type with no members of its own; it differs from other item data only by its type.
 */
namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding
{
    using GARVOLIX.MarshalObjects;

    public class FakeNodeData : ItemData
    {
    }
}
