/*
 * Declares the server list control: an AsyncObservableCollection of server configurations, the
 * selection with its change event, an enabled flag, and initialization, reset and deselect
 * operations.
 */
using System;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.Client.Configs;

namespace GARVOLIX.ViewModels.ListServers
{
    public interface IListServersControlVm
    {
        AsyncObservableCollection<clConfigServer> Servers { get; }
        clConfigServer SelectedServer { get; set; }
        bool IsEnabled { get; set; }

        void ResetInitialization();
        void Initialization();

        event EventHandler OnSelectedServerChanged;

        void ResetSelected();
    }
}
