/*
 * Builds a two-level tree of security actions for a selected role: the root expands to groups
 * taken from TreeActions.Instance.Actions, and each group expands to ActionData leaves. GetNodes
 * reads the role Guid from the tree parameters. The admin role sees every group and every action,
 * while any other role sees only the groups and actions that match the operation list stored under
 * ParameterKeys.Operations. Each pair of overloads differs only in that filtering. Groups are
 * created as ExpandedWithChildren and actions as Empty, and any other node type gets no children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.ViewModels.ConfigSecurity.TreeAction;
using GARVOLIX.ViewModels.Configs.ConfigSecurity.TreeAction;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.Role.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.TaskClient.Core;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.Role
{
    public class SelectedActionScenario : NodeProviderBase
    {
        public override System.Collections.ObjectModel.ObservableCollection<NodeViewData> GetNodes(NodeViewData nodeViewData)
        {
            // Stays empty for nodes that are neither root nor group, such as ActionData leaves, so
            // those return an empty collection.
            var result = new List<NodeViewData>();
            var providerData = nodeViewData.ProviderData;

            //список разрешенных операций
            var guid = providerData.TreeCreateParameters.GetParameter<Guid>(SelectedActionModule.ParameterKeys.SelectedRoleGuid);
            if (guid == ClientParameters.RoleAdmin)
            { //если роль админа - в дерево попадают ВСЕ возможные операции
                //если нода - корень - показываетм группы-гнезда
                if (nodeViewData.NodeData is RootNodeData)
                {
                    AddGroupAction(result, providerData);
                }
                else if (nodeViewData.NodeData is GroupActionData)
                { //если нода группа - показываетм все операции, входящиие в нее
                    var node = (GroupActionData)nodeViewData.NodeData;
                    AddAction(node, result, providerData);
                }
            }
            else
            {
                // Read only for non-admin roles; both filtering overloads accept a null list and
                // then add nothing.
                var operations = providerData.TreeCreateParameters.GetParameter<List<MarshalSecurityOperation>>(
                    SelectedActionModule.ParameterKeys.Operations
                    );
                //если нода - корень - показываетм группы-гнезда
                if (nodeViewData.NodeData is RootNodeData)
                {
                    AddGroupAction(operations, result, providerData);
                }
                else if (nodeViewData.NodeData is GroupActionData)
                { //если нода группа - показываетм все операции, входящиие в нее
                    var node = (GroupActionData)nodeViewData.NodeData;
                    AddAction(node, operations, result, providerData);
                }
            }
            return result.ToObservableCollection();
        }

        private void AddGroupAction(List<NodeViewData> result, NodeProviderData providerData)
        {
            //добавляем все группы, имеющие разрешения
            foreach (var item in TreeActions.Instance.Actions)
            {
                // Adds every group without checking whether it holds any actions.
                result.Add(
                    new NodeViewData(
                            nodeDataBase: new GroupActionData(item.Key.Name, item.Key)
                            , providerData: providerData
                            , nodeStatus: NodeStatus.ExpandedWithChildren)
                    );
            }
        }

        private void AddGroupAction(List<MarshalSecurityOperation> operations, List<NodeViewData> result, NodeProviderData providerData)
        {
            //добавляем все группы, имеющие разрешения
            foreach (var groupItem in TreeActions.Instance.Actions)
            {
                // A group is shown when at least one of its actions has an operation in the list:
                // with actions A and B and a list of [B] the group appears, and with a list of [C]
                // it is skipped.
                if (operations != null && groupItem.Value.Any(op => operations.Contains(op.Operation)))
                    result.Add(
                    new NodeViewData(
                             nodeDataBase: new GroupActionData(groupItem.Key.Name, groupItem.Key)
                             , providerData: providerData
                             , nodeStatus: NodeStatus.ExpandedWithChildren)
                     );
            }
        }

        /// <summary>
        /// Leaves follow the order of the operations list rather than the group's own order, and an
        /// operation listed twice yields two leaves.
        /// </summary>
        private void AddAction(GroupActionData group, List<MarshalSecurityOperation> operations, List<NodeViewData> result, NodeProviderData providerData)
        {
            if (operations == null) return;
            //то - добавляем все входящие в группу операции
            foreach (var item in operations)
            {
                // This check comes before First on the next line, which throws
                // InvalidOperationException when no description matches.
                if (!TreeActions.Instance.Contains(group.GropAction, item)) continue;
                // If the group lists the same operation more than once, only the first matching
                // description supplies the name and hint.
                ActionDescription descr = TreeActions.Instance.Actions[group.GropAction].First(op => op.Operation == item);

                result.Add(
                        new NodeViewData(
                                        new ActionData(descr.Name, descr.Operation, descr.Hint)
                                        , providerData: providerData
                                        , nodeStatus: NodeStatus.Empty
                                        )
                    );
            }
        }

        /// <summary>
        /// Admin variant: lists every action of the group in stored order; ContainsKey keeps the
        /// indexer from throwing KeyNotFoundException for a group missing from the dictionary.
        /// </summary>
        private void AddAction(GroupActionData group, List<NodeViewData> result, NodeProviderData providerData)
        {
            //если нажали на группу
            if (TreeActions.Instance.Actions.ContainsKey(group.GropAction))
            {
                //то - добавляем все входящие в группу операции
                var actions = TreeActions.Instance.Actions[group.GropAction];
                foreach (var item in actions)
                {
                    result.Add(
                         new NodeViewData(
                                nodeDataBase: new ActionData(item.Name, item.Operation, item.Hint)
                                , providerData: providerData
                                , nodeStatus: NodeStatus.Empty)
                        );
                }
            }
        }

        /// <summary>
        /// Differs from the module's ID by its module prefix.
        /// </summary>
        public override string ID
        {
            get { return "SelectedActionModule.SelectedActionScenario"; }
        }
    }
}
