/*
 * Module for the alarm configuration tree. It keeps the ConfigPerimetersModule base and its
 * parameter keys, but supplies a new AlarmNumberScenario as node provider for every tab, whatever
 * the tab Guid.
 */
using System;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem;
using GARVOLIX.ViewModels.TreeViewControl.Module.ConfigPerimeters;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.ConfigAlarms
{
    public class AlarmNumberScenarioModule : ConfigPerimetersModule
    {
        #region Overrides of ModuleBase

        public override INodeProvider GetNodeProvider(Guid tabGuid)
        {
            return new AlarmNumberScenario();
        }

        public override string ID
        {
            get
            {
                return "ConfigAlarmsModule";
            }
        }
        #endregion
    }
}
