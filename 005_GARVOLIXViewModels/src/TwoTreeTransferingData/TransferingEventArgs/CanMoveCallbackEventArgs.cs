/*
 * Event data carrying the selected nodes; a handler sets CanMove to allow the move, and it
 * otherwise stays false.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TwoTreeTransferingData.TransferingEventArgs {
    public class CanMoveCallbackEventArgs:EventArgs {

        public List<NodeViewData> SelectedNodes { get; private set; } 
        public bool CanMove { get; set; } 

        public CanMoveCallbackEventArgs(List<NodeViewData>selectedNodes)
        {
            SelectedNodes = selectedNodes;
        }
    }
}
