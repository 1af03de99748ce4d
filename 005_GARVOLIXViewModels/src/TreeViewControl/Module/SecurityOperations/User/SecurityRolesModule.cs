/*
 * Module that returns a new SecurityRolesScenario as node provider for any tab and builds no nodes
 * itself; its GetNodes always throws NotSupportedException.
 */
namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User
{
    using System;
    using System.Collections.ObjectModel;
    using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

    public class SecurityRolesModule : ModuleBase
    {
        #region Implementation of IModuleProvider

        public override INodeProvider GetNodeProvider(Guid tabGuid)
        {
            return new SecurityRolesScenario();
        }

        public override string ID
        {
            get { return "RolesModule"; }
        }

        public override ObservableCollection<NodeViewData> GetNodes(NodeViewData nodeViewData)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
