/*
 * Tree module that returns a new SecuritySelectedRolesScenario on every call, whatever the tab
 * guid. ParameterKeys holds the tree-parameter key for the selected user guid, which both security
 * scenarios read.
 */
using System;

using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.User
{
    public class SecuritySelectedRolesModule : ModuleBase
    {
        public override INodeProvider GetNodeProvider(Guid tabGuid)
        {
            return new SecuritySelectedRolesScenario();
        }

        public override string ID
        {
            get { return "SelectedRolesModule"; }
        }

        public static class ParameterKeys
        {
            public const string SelectedUserGuid = "SelectedRolesModule.SelectedUserGuid";
        }
    }
}
