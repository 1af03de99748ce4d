/*
 * Module that returns a new SecurityPerimeterSelectedScenario as node provider for every tab,
 * whatever tabGuid is, and builds no nodes itself.
 */
namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User
{
    using System;
    using System.Collections.ObjectModel;
    using GARVOLIX.Client;
    using GARVOLIX.Client.Device;
    using GARVOLIX.Client.Perimeter;
    using GARVOLIX.Client.Security;
    using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters;
    using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

    public class SecurityPerimeterSelectedModule : ModuleBase
    {
        #region Implementation of IModuleProvider

        public override INodeProvider GetNodeProvider(Guid tabGuid)
        {
            return new SecurityPerimeterSelectedScenario();
        }

        public override string ID
        {
            get { return "SecurityPerimeterSelectedModule"; }
        }

        /// <summary>
        /// Nodes come only from the provider; calling GetNodes on the module always throws
        /// NotSupportedException.
        /// </summary>
        public override ObservableCollection<NodeViewData> GetNodes(NodeViewData nodeViewData)
        {
            throw new NotSupportedException();
        }

        #endregion

        /// <summary>
        /// Holds the tree-parameter key string under which the selected user's Guid is stored for
        /// this module.
        /// </summary>
        public static class ParameterKeys
        {
            public const string SelectedUserGuid = "SelectedChannelsModule.SelectedUserGuid";
        }
    }
}
