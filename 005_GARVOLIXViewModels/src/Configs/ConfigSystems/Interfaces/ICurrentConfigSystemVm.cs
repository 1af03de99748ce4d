/*
 * Declares the tab that edits the current system. It holds the system name, the two-list server
 * transfer view model and the manual-add window view model, a settable delegate that returns a new
 * server, and refresh and asynchronous save commands.
 */
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.ProgressCommands;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces.ServerSettings;
using GARVOLIX.Client.Configs;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Configs.ConfigSystems.Interfaces
{
    public interface ICurrentConfigSystemVm : ITabHeader
    {
        String Name { get; set; }
        IConfigServerTwoListTransferingDataVm ConfigServerTransferingDataVm { get; }
        IManualAddServerToSystemWindowVm ManualAddServerToSystemWindowVm { get; }

        Func<clConfigServer> OpenManualAddServerToSystemWindow { get; set; }

        void Initialization();
        DelegateCommand RefreshCommand { get; }
        AsyncProgressCommand SaveCommand { get; }
    }
}
