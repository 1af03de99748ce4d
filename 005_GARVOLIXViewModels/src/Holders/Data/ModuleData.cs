/*
 * Pairs a module instance with the starter helper registered for it, and ModuleHolder stores one
 * pair per module type. Both fields are readonly and are set only by the constructor.
 */
using GARVOLIX.ViewModels.TreeViewControl.Starter;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.Holders.Data
{
    public class ModuleData
    {
        public readonly ModuleBase Module;
        public readonly IStarterHelper StarterHelper;
        public ModuleData(ModuleBase module, IStarterHelper starterHelper)
        {
            Module = module;
            StarterHelper = starterHelper;
        }
    }
}
