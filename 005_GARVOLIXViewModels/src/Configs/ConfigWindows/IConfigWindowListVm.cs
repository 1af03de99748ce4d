/*
 * Declares the list of window configurations: the collection and its selection, add, edit and
 * delete commands, and Initialization. It raises OnConfigWindowEditShow with
 * ConfigWindowEditShowEventArgs so that a subscriber can show the editor.
 */
using System;
using System.Collections.ObjectModel;
using GARVOLIX.ViewModels.ProgressCommands;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.TwoListTransferingData;
using GARVOLIX.ViewModels.Configs.ConfigSystems.Data;
using GARVOLIX.Client.ConfigWindows;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.TaskClient.Tasks;

namespace GARVOLIX.ViewModels.Configs.ConfigWindows
{
    public interface IConfigWindowListVm
    {
        DelegateCommand AddCommand { get; }
        DelegateCommand EditCommand { get; }
        DelegateCommand DeleteCommand { get; }
        ObservableCollection<clConfigWindow> ConfigWindows { get; }
        clConfigWindow SelectedConfigWindow { get; set; }

        void Initialization();
        event EventHandler<ConfigWindowEditShowEventArgs> OnConfigWindowEditShow;
    }
}
