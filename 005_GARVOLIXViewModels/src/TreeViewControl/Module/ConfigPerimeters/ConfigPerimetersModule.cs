/*
 * Module for the perimeter configuration tree. It supplies a new BasicScenario as node provider
 * for each tab and defines the key under which a selected server is passed in the tree create
 * parameters.
 */
using System;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ConfigPerimeters
{
    public class ConfigPerimetersModule : ModuleBase
    {
        #region Classes
        public static class ParameterKeys
        {
            public const string SelectedServer = "ConfigPerimetersModule.SelectedServer";
        }
        #endregion
        #region Overrides of ModuleBase

        public override INodeProvider GetNodeProvider(Guid tabGuid)
        {
            return 
                new BasicScenario();
        }

        public override string ID
        {
            get
            {
                return "ConfigPerimetersModule";
            }
        }
        #endregion
    }
}
