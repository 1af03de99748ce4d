/*
 * Server folder-browser content; unlike the local variant, it is initialized with a server
 * configuration.
 */
using MVVM = DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.Client.Configs;
using GARVOLIX.TaskClient.Tasks;

namespace GARVOLIX.ViewModels.FileBrowserDialog.Server
{
    public interface IFolderBrowserDialogServerControlVm : IFolderBrowserDialogControlVmBase
    {
        void Initialization(clConfigServer server);
    }
}
