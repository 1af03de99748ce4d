/*
 * Local folder-browser content; it adds a parameterless Initialization to the shared dialog
 * contract.
 */
using MVVM = DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.TaskClient.Tasks;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Local
{
    public interface IFolderBrowserDialogLocalControlVm : IFolderBrowserDialogControlVmBase
    {
        void Initialization();
    }
}
