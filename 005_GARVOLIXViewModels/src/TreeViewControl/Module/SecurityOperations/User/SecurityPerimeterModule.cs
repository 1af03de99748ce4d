namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User
{
    using System;
    using System.Collections.ObjectModel;
    using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

    /// <summary>
    /// Module for the tree of channels a user may be granted; nodes come from its scenario.
    /// </summary>
    public class SecurityPerimeterModule : ModuleBase
    {
        #region Implementation of IModuleProvider

        public override INodeProvider GetNodeProvider(Guid tabGuid)
        {
            return new SecurityPerimeterScenario();
        }

        public override string ID
        {
            get { return "SecurityPerimeterModule"; }
        }

        public override ObservableCollection<NodeViewData> GetNodes(NodeViewData nodeViewData)
        {
            // Callers must use the provider returned by GetNodeProvider.
            throw new NotSupportedException();
        }

        #endregion
    }
}
