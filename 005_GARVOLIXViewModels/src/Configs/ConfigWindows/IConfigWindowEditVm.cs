/*
 * Declares the window-configuration editor: title and name, add, delete and apply commands, Add
 * for a new entry or Edit for one chosen by Guid, apply and update events, and a dialog result.
 */
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.Client.SurvGrid;

namespace GARVOLIX.ViewModels.Configs.ConfigWindows
{
    public interface IConfigWindowEditVm
    {
        string Title { get; set; }
        string Name { get; set; }

        DelegateCommand AddCommand { get; }
        DelegateCommand DeleteCommand { get; }
        DelegateCommand ApplyCommand { get; }

        void Add();
        void Edit(Guid guid);
        event EventHandler OnApply;
        event EventHandler<ConfigWindowUpdateEventArgs> OnUpdate;
        DialogResultForm DialogResult { get; }
    }
}
