/*
 * Perimeter tree module with the ID "PerimetersModule"; every node-provider request gets a new
 * BasicScenario, whatever tab GUID is passed.
 */
using System;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters
{
    public class PerimetersModule:ModuleBase
    {
        #region public

        public override INodeProvider GetNodeProvider(Guid tabGuid)
        {
            return new WizardSource.BasicScenario();
        }

        public override string ID
        {
            get
            {
                return "PerimetersModule";
            }
        }

        public static class ParameterKeys
        {
            /// <summary>
            /// The key carries the module ID as its prefix.
            /// </summary>
            public const string IsUserChanged = "PerimetersModule.IsUserChanged";
        }

        #endregion

    }
}
