/*
 * Contract for the sync-results tab: a refresh command, a command to open manual sync, and an
 * initialization call.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.Configs;
using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.Monitoring.Tabs.Sync
{
    public interface ISyncResultServerListVm : ITabHeader
    {
        AsyncProgressCommand RefreshCommand { get; }

        DelegateCommand OpenManualSyncCommand { get; }

        void Initialization();
    }
}
