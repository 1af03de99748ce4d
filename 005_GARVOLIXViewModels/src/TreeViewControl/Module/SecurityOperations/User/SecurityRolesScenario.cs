/*
 * Lists roles as flat RoleNodeData nodes. The selected user's Guid is read from the tree
 * parameters. When it is set, that user is loaded and only roles it does not already hold are
 * listed; when it is Guid.Empty, every role from clRole.GetAll is listed. Nodes are gathered in a
 * list and returned as an observable collection.
 */
namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using GARVOLIX.Client.Security;
    using GARVOLIX.ViewModels.Helpers;
    using GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User.Data;
    using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

    public class SecurityRolesScenario : NodeProviderBase
    {
        #region Implementation of INodeProvider

        public override ObservableCollection<NodeViewData> GetNodes(NodeViewData nodeViewData)
        {
            var result = new List<NodeViewData>();

            var providerData =  nodeViewData.ProviderData;
            var userGuid = providerData.TreeCreateParameters.GetParameter<Guid>(
                "SelectedRolesModule.SelectedUserGuid");
            // Example: with roles Admin, Operator and Viewer and a user holding Operator, two
            // nodes result, Admin and Viewer.
            if (userGuid != Guid.Empty)
            {
                var user = new clUser { Guid = userGuid };
                user.LoadProperties();
                var roles = clRole.GetAll();
                foreach (var role in roles)
                {
                    var r = role;
                    if (!user.Roles.Contains(r.Guid))
                    {
                        AddNodeRole(result, r, providerData);
                    }
                }
            }
            else
            {
                var roles = clRole.GetAll();
                foreach (var role in roles)
                {
                    var r = role;
                    AddNodeRole(result, r, providerData);
                }
            }

            return result.ToObservableCollection();
        }

        private static void AddNodeRole(List<NodeViewData> result, clRole role, NodeProviderData providerData)
        {
            // Each role node is created with NodeStatus.Empty, the same status that channel leaves
            // get, so it has no children to expand.
            result.Add(
                new NodeViewData(new RoleNodeData(role.Name, role.Guid), providerData, NodeStatus.Empty));
        }

        public override string ID
        {
            get { return "RolesModule.RolesScenario"; }
        }

        #endregion
    }
}
