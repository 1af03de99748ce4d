/*
 * Lists the roles of the user whose guid is in the tree parameters as one flat level of nodes.
 */
using System;
using System.Collections.Generic;

using GARVOLIX.Client.Security;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using System.Collections.ObjectModel;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User
{
    public class SecuritySelectedRolesScenario : NodeProviderBase
    {
        public override ObservableCollection<NodeViewData> GetNodes(NodeViewData nodeViewData)
        {
            var list = new List<NodeViewData>();
            var providerData = nodeViewData.ProviderData;

            var selectedGuid = providerData.TreeCreateParameters.GetParameter<Guid>(SecuritySelectedRolesModule.ParameterKeys.SelectedUserGuid);

            // With no user selected, an empty collection is returned and no roles are queried.
            if (selectedGuid == Guid.Empty)
                return list.ToObservableCollection();

            var roles = clRole.GetAllForUser(selectedGuid);

            foreach (var role in roles)
            {
                // Each role becomes a node with NodeStatus.Empty, built from its name and guid, in
                // the order GetAllForUser returns them.
                var nd = new RoleNodeData(role.Name, role.Guid);
                list.Add(new NodeViewData(nd, providerData, NodeStatus.Empty));
            }
            
            return list.ToObservableCollection();
        }

        public override string ID
        {
            get { return "SelectedRolesModule.SelectedRolesScenario"; }
        }
    }
}
