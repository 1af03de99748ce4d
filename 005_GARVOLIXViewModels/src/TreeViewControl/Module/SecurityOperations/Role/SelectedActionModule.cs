/*
 * Registers the selected-action tree under its ID and returns a new SelectedActionScenario on
 * every call, whatever tab Guid is passed.
 */
using System;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.Role
{
    public class SelectedActionModule : ModuleBase
    {
        public override INodeProvider GetNodeProvider(Guid tabGuid)
        {
            return new SelectedActionScenario();
        }

        public override string ID
        {
            get { return "SelectedActionModule"; }
        }

        /// <summary>
        /// Keys under which callers store the role Guid and its permitted operation list in
        /// TreeCreateParameters.
        /// </summary>
        public static class ParameterKeys
        {
            public const string Operations = "SelectedActionModule.Actions";
            public const string SelectedRoleGuid = "SelectedActionModule.SelectedRoleGuid";
        }
    }
}
