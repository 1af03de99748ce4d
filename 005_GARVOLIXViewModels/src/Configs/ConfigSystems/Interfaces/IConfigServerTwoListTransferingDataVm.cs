/*
 * Declares the two-list transfer view model for server entries, with a selected item on each side,
 * a settable delegate that returns a manually added server, and Load to fill the lists from a
 * system configuration.
 */
using System;
using GARVOLIX.ViewModels.TwoListTransferingData;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Data;
using GARVOLIX.ViewModels.ProgressCommands;
using GARVOLIX.Client.Configs;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces
{
    public interface IConfigServerTwoListTransferingDataVm : ITwoListTransferingDataVm<ConfigServerTransferingData>
    {
        ConfigServerTransferingData LeftSelectedItem { get; set; }
        ConfigServerTransferingData RightSelectedItem { get; set; }

        Func<clConfigServer> OpenManualAddServerToSystemWindow { get; set; }

        void Load(clConfigSystem clConfigSystem);
    }
}
