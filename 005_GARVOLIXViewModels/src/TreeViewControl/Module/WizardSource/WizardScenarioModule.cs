/*
 * Module for the wizard tree: for any tab it returns a new BasicScenario node provider and reports
 * a fixed ID.
 */
using System;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.MarshalObjects.NodePerimeter;
using GARVOLIX.ViewModels.TreeViewControl.Module.Perimeters;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.WizardSource
{
    public class WizardScenarioModule: ModuleBase
    {
        public override INodeProvider GetNodeProvider(Guid tabGuid)
        {
            // The tab Guid is not used, so every tab gets the same kind of provider.
            return new BasicScenario();
        }

        public override string ID
        {
            get { return "WizardScenarioModule"; }
        }
    }
}
