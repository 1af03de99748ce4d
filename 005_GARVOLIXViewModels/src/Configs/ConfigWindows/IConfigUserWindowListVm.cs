/*
 * Declares the list of user-window configurations, with an asynchronous apply, commands to copy
 * some or all entries, saving of the visible rows, and a no-created-jobs flag.
 */
using DevExpress.Xpf.Mvvm;
using System.Collections.ObjectModel;
using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.Configs.ConfigWindows
{
    public interface IConfigUserWindowListVm
    {
        AsyncProgressCommand ApplyCommand { get; }
        DelegateCommand CopySomeCommand { get; }
        DelegateCommand CopyAllCommand { get; }
        
        void Initialization();
        void SaveVisibleRowCollection(ObservableCollection<IConfigUserWindowVm> channelViewModelCollection);
        bool IsNoCreatedJobs { get; set; }
    }
}
