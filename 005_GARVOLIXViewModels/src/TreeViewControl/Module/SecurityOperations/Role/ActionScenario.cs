/*
 * Builds a two-level tree of security actions for a role: group nodes under the root and action
 * nodes under each group, both taken from TreeActions.Instance. The selected role GUID and its
 * operations list are read from the tree create parameters. The tree shows only entries that those
 * operations do not already cover.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.ViewModels.Configs.ConfigSecurity.TreeAction;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters.DataBase;
using GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.Role.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.Role
{
    public class ActionScenario : NodeProviderBase
    {
        #region public

        public override ObservableCollection<NodeViewData> GetNodes(NodeViewData nodeViewData)
        {
            List<NodeViewData> result = new List<NodeViewData>();

            NodeProviderData providerData = nodeViewData.ProviderData;

            // The caller must store the role GUID and the operations under these exact keys before
            // the tree is built.
            Guid roleGuid = providerData.TreeCreateParameters.GetParameter<Guid>("SelectedActionModule.SelectedRoleGuid");

            // The admin role gets an empty tree at every level.
            if (roleGuid == ClientParameters.RoleAdmin)
            {
                return result.ToObservableCollection();
            }

            List<MarshalSecurityOperation> operations = providerData.TreeCreateParameters.GetParameter<List<MarshalSecurityOperation>>("SelectedActionModule.Actions");

            // A set role with no operations list yields nothing. With an empty role GUID, a null
            // list is accepted, and then every group and action is listed because the add helpers
            // treat null as nothing to exclude.
            if (roleGuid != Guid.Empty && operations == null)
            {
                return result.ToObservableCollection();
            }

            // Any other node kind gets no children.
            if (nodeViewData.NodeData is RootNodeData)
            {
                AddGroupAction(operations, result, providerData);
            }
            else
            if (nodeViewData.NodeData is GroupActionData)
            {
                GroupActionData groupNodeData = (GroupActionData)nodeViewData.NodeData;
                AddAction(groupNodeData, operations, result, providerData);
            }

            return result.ToObservableCollection();

        }

        public override string ID
        {
            get
            {
                return "ActionModule.ActionScenario";
            }
        }

        #endregion

        #region private

        /// <summary>
        /// Adds one expanded group node per TreeActions group and skips a group when ContainAlls
        /// reports its key against the given operations.
        /// </summary>
        private void AddGroupAction(List<MarshalSecurityOperation> operations, List<NodeViewData> result, NodeProviderData providerData)
        {
            foreach (var operation in TreeActions.Instance.Actions)
            {
                if (operations == null || !TreeActions.Instance.ContainAlls(operation.Key, operations) )
                {
                    result.Add(new NodeViewData(new GroupActionData(operation.Key.Name, operation.Key), providerData,NodeStatus.ExpandedWithChildren));
                }
            }
        }

        private void AddAction(GroupActionData group, List<MarshalSecurityOperation> operations, List<NodeViewData> result, NodeProviderData providerData)
        {

            // Looks up the actions by the group key stored in the node. An action whose Operation
            // is already in the list is left out, and each action node is a leaf.
            foreach (var action in TreeActions.Instance.Actions[group.GropAction])
            {
                if (operations == null || !operations.Contains(action.Operation))
                {
                    result.Add(new NodeViewData(new ActionData(action.Name, action.Operation, action.Hint), providerData, NodeStatus.Empty));
                }
            }
        }


        #endregion
    }
}
