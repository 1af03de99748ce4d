/*
 * Event arguments that carry one tree node, set at construction and read-only afterward.
 */
using System;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.EventArgs
{
	public class TreeViewEventArgs : System.EventArgs
	{
		private readonly NodeViewData node;

		public TreeViewEventArgs(NodeViewData node)
		{
			this.node = node;
		}

		public NodeViewData Node
		{
			get { return node; }
		}
	}
}
