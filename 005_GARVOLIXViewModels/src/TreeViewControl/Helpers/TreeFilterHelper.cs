/*
 * Sets each node's IsVisibleInFilter from the filter text, matching the node's row values and
 * parameter values with SortHelper.CheckEqulity. A matching node is shown together with every
 * ancestor, and its subtree is not visited. A node that does not match is hidden and its children
 * are tested, so a match deep in the tree shows the whole path up to the root. An empty or null
 * filter shows each node it reaches.
 */
using System.Collections.ObjectModel;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using System.Collections.Generic;

namespace GARVOLIX.ViewModels.TreeViewControl.Helpers
{
    public static class TreeFilterHelper
    {
        private static void SetNodeVisibility(NodeViewData data, bool value)
        {
            data.IsVisibleInFilter = value;
        }

        /// <summary>
        /// Can only show a node, never hide it. Null entries compare as empty strings, and any
        /// matching entry is enough.
        /// </summary>
        private static void SetNodeRowFilteredArray(NodeViewData data, string[] paramvals, string filter)
        {
            for (int i = 0; i < data.RowData.Length; i++)
            {
                string columnValue = data.RowData[i] != null ? data.RowData[i].ToString() : "";

                if (SortHelper.CheckEqulity(columnValue, filter))
                    SetNodeVisibility(data, true);
            }
        }

        private static void SetNodeRowFilteredParamVals(NodeViewData data, string[] paramvals, string filter)
        {
            // A node without parameters keeps its current visibility.
            if (paramvals == null)
                return;

            bool anyMatch = false;

            for (int i = 0; i < paramvals.Length; i++)
            {
                if (SortHelper.CheckEqulity(paramvals[i], filter))
                    anyMatch = true;
            }

            if (anyMatch)
                SetNodeVisibility(data, true);
        }

        public static void ApplyFilter(ObservableCollection<NodeViewData> nodes, string filter)
        {
            if (nodes == null)
                return;

            foreach (NodeViewData data in nodes)
            {
                ApplyFilter(data, filter);
            }
        }

        public static void ApplyFilter(ICollection<NodeViewData> nodes, string filter)
        {
            if (nodes == null)
                return;

            foreach (NodeViewData data in nodes)
            {
                ApplyFilter(data, filter);
            }
        }

        public static void ApplyFilter(NodeViewData data, string filter)
        {
            if (data == null)
                return;

            // An empty or null filter counts as the first condition, so with no filter text every
            // node matches and is shown.
            bool isFilterDataNullOrEmpty = IsFilterDataNullOrEmpty(data, filter);
            // Always evaluated, even with an empty filter, and it resets the node's visibility
            // before searching.
            bool isNodeParametersContainFilterParameters = IsNodeParametersContainFilterParameters(data, filter);

            if (isFilterDataNullOrEmpty || isNodeParametersContainFilterParameters)
            {
                SetNodeVisibility(data, true);
                // Ancestors are shown so that a matching node is reachable in the tree.
                SetAnyNodeOfParentsVisible(data.Parent);

                // Children of a matching node are not visited and keep whatever visibility they
                // had.
                return;
            }

            SetNodeVisibility(data, false);

            // Recursion continues only below hidden nodes.
            data.Nodes.ForEach(x => ApplyFilter(x, filter));
        }

        /// <summary>
        /// Walks Parent links up to a node whose Parent is null, showing each node on the way.
        /// </summary>
        public static void SetAnyNodeOfParentsVisible(NodeViewData data)
        {
            if (data == null)
                return;

            SetNodeVisibility(data, true);
            SetAnyNodeOfParentsVisible(data.Parent);
        }

        private static bool IsNodeParametersContainFilterParameters(NodeViewData data, string filter)
        {
            // first search in RowData and params
            SetNodeVisibility(data, false);
            // Clears the flag first so the result reflects only this pass, then searches row
            // values before parameters.
            if (data.ItemData.RowData != null)
                SetNodeRowFilteredArray(data, data.ItemData.RowData, filter);

            // if found, don't bother to look in params.
            if (data.IsVisibleInFilter)
                return true;

            SetNodeRowFilteredParamVals(data, data.ItemData.Params, filter);

            return data.IsVisibleInFilter;
        }
        
        private static bool IsFilterDataNullOrEmpty(NodeViewData data, string filter)
        {
            return string.IsNullOrEmpty(filter);
        }
    }
}
