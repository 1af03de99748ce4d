/*
 * Declares the shared folder-browser dialog content: a tree view, the selected path, add-folder,
 * OK and cancel commands, and LoadTree to fill the tree.
 */
using MVVM = DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.Client.Configs;
using GARVOLIX.TaskClient.Tasks;

namespace GARVOLIX.ViewModels.FileBrowserDialog
{
    public interface IFolderBrowserDialogControlVmBase
    {
        ITreeViewControlVm TreeViewControlVm { get; }
        string SelectedPath { get; }

        MVVM.DelegateCommand AddFolderCommand { get; }
        MVVM.DelegateCommand OkCommand { get; }
        MVVM.DelegateCommand CancelCommand { get; }

        void LoadTree();
    }
}
