/*
 * Sync main tab: a selectable source among the server view-models, and an async progress command
 * that runs synchronization.
 */
using System.Collections.ObjectModel;
using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.Configs.ConfigSync
{
    public interface IConfigSyncVm : ITabMain
    {
        ISyncServerVm SelectedSource { get; set; }
        ObservableCollection<ISyncServerVm> ServerVms { get; }
        AsyncProgressCommand SyncCommand { get; }
    }
}
