/*
 * List of menu item view models with a refresh command and a window type; Fill populates the
 * items.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.AppMenuItems
{
    public interface IAppMenuItemListVm
    {
        AsyncObservableCollection<BaseAppMenuItemVm> MenuItems { get; }

        DelegateCommand RefreshOpenedWindowsCommand { get; }

        string WindowType { get; set; }

        void Fill();
    }
}
