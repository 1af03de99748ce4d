/*
 * Tree module with the ID "ActionModule" that returns a new ActionScenario for every node-provider
 * request; the tab GUID is not used.
 */
using System;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.SecurityOperations.Role
{
    public class ActionModule : ModuleBase
    {
        #region public

        public override INodeProvider GetNodeProvider(Guid tabGuid)
        {
            return new ActionScenario();
        }

        public override string ID
        {
            get
            {
                return "ActionModule";
            }
        }

        #endregion
    }
}
