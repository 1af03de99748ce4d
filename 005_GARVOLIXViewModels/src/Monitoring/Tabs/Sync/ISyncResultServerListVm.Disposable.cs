/*
 * Disposable sync result server list tab with an asynchronous refresh, a command that opens manual
 * sync, and Initialization.
 */
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.ProgressCommands;
using GARVOLIX.ViewModels.Configs;

namespace GARVOLIX.ViewModels.Monitoring.Tabs.Sync
{
    public interface ISyncResultServerListVm : ITabHeader, IDisposable
    {
        AsyncProgressCommand RefreshCommand { get; }
        DelegateCommand OpenManualSyncCommand { get; }
        
        void Initialization();
    }
}
