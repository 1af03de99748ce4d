/*
 * Declares one user-window row: the available window configurations, the chosen one, the edited
 * object, an edit flag and a result getter.
 */
using System.Collections.ObjectModel;
using GARVOLIX.Client.ConfigWindows;

namespace GARVOLIX.ViewModels.Configs.ConfigWindows
{
    public interface IConfigUserWindowVm
    {
        ObservableCollection<clConfigWindow> ConfigWindowList { get; }
        clConfigWindow SelectedConfigWindow { get; set; }
        clConfigUserWindow ConfigUserWindow { get; }
        bool IsEdit { get;  }

        clConfigUserWindow GetResult();
    }
}
