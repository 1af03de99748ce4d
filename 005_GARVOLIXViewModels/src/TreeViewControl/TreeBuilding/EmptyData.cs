/*
 * Placeholder item data. The private constructor makes Value the only instance, so everyone shares
 * it.
 */
using GARVOLIX.MarshalObjects;

namespace GARVOLIX.ViewModels.TreeViewControl.TreeBuilding
{
    public class EmptyData : ItemData
    {
        public static readonly EmptyData Value = new EmptyData();
        
        private EmptyData() { }
    }
}
