/*
 * Hides tree nodes whose captions do not contain the search text, ignoring case, and keeps
 * ancestors of matches visible. Children are filtered before their parent so the parent can check
 * their visibility.
 */
using System;
using System.Linq;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Helpers
{
	public static class TreeFilterHelper
	{
		public static void ApplyFilter(AsyncObservableCollection<NodeViewData> nodes, string value)
		{
			foreach (var node in nodes.ToList())
			{
				ApplyFilter(node, value);
			}
		}

		public static void ApplyFilter(NodeViewData node, string value)
		{
			bool isChildCaption = (node.NodeCaption ?? string.Empty).ToUpper().Contains(value.ToUpper());
			// A matching caption passes an empty filter down, so every descendant of a match is
			// shown. Filters of one character or less show every node.
			string clearValue = isChildCaption ? string.Empty : value;
			foreach (var child in node.Nodes.ToList())
			{
				ApplyFilter(child, clearValue);
			}
			if (value.Length > 1 && !string.IsNullOrEmpty(node.NodeCaption))
			{
				node.IsVisible = isChildCaption ;
				if (!node.IsVisible && node.Nodes.Any())
				{
					// A non-matching parent stays visible if any real child (not a FakeNodeData)
					// is visible.
					node.IsVisible = node.Nodes.Any(child => !(child.NodeData is FakeNodeData) && child.IsVisible);
				}
			}
			else
			{
				node.IsVisible  = true;
			}
		}
	}
}
