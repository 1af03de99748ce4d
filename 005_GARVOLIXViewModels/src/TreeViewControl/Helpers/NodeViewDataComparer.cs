/*
 * Orders NodeViewData items by their NodeCaption through NaturalComparer. The static Compare can
 * be called directly, and the explicit interface member lets an instance serve as an IComparer for
 * sorting.
 */
using System.Collections.Generic;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Helpers
{
    class NodeViewDataComparer : IComparer<NodeViewData>
    {
        public static int Compare(NodeViewData x, NodeViewData y)
        {
            return NaturalComparer.Compare(x.NodeCaption, y.NodeCaption);
        }

        int IComparer<NodeViewData>.Compare(NodeViewData x, NodeViewData y)
        {
            return Compare(x, y);
        }
    }
}
