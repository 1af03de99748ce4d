/*
 * Keeps an observable list of window layouts loaded by clConfigWindow.GetAll, plus the current
 * selection and three lazily built commands. Add and Edit first set up an editor view model from
 * IoCServiceViewModels, Add for a new layout or Edit with the selected Guid. The view is then
 * asked through the event to show that editor. Delete changes storage and the list directly,
 * without reloading. Edit and Delete are enabled only while a layout is selected.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.ConfigWindows;
using GARVOLIX.TaskClient.Tasks;

namespace GARVOLIX.ViewModels.Configs.ConfigWindows
{
    /// <summary>
    /// List of the window layouts. Adding and editing open the layout editor through
    /// OnConfigWindowEditShow; the handler shows it and returns once it is closed.
    /// </summary>
    public class ConfigWindowListVm : ViewModelBase, IConfigWindowListVm
    {
        /// <summary>
        /// Readonly and refilled in place by Initialization, so views bound to this collection keep
        /// the same instance across reloads.
        /// </summary>
        private readonly ObservableCollection<clConfigWindow> _configWindows = new ObservableCollection<clConfigWindow>();
        private clConfigWindow _selectedConfigWindow;
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _deleteCommand;

        public ObservableCollection<clConfigWindow> ConfigWindows
        {
            get { return _configWindows; }
        }

        public clConfigWindow SelectedConfigWindow
        {
            get { return _selectedConfigWindow; }
            set
            {
                _selectedConfigWindow = value;
                RaisePropertyChanged("SelectedConfigWindow");
            }
        }

        public DelegateCommand AddCommand
        {
            get { return _addCommand ?? (_addCommand = new DelegateCommand(AddInternal)); }
        }

        public DelegateCommand EditCommand
        {
            // EditInternal and DeleteInternal read SelectedConfigWindow without a null check, so
            // they rely on this can-execute test.
            get { return _editCommand ?? (_editCommand = new DelegateCommand(EditInternal, HasSelection)); }
        }

        public DelegateCommand DeleteCommand
        {
            get { return _deleteCommand ?? (_deleteCommand = new DelegateCommand(DeleteInternal, HasSelection)); }
        }

        public event EventHandler<ConfigWindowEditShowEventArgs> OnConfigWindowEditShow;

        /// <summary>
        /// Reloads the layouts; the selection moves to the layout with the same Guid, if it is
        /// still there.
        /// </summary>
        public void Initialization()
        {
            // The Guid is taken before Clear, and the selection is restored by Guid rather than by
            // object, so it survives even if GetAll returns new instances.
            var selectedGuid = SelectedConfigWindow != null ? SelectedConfigWindow.Guid : Guid.Empty;

            _configWindows.Clear();
            foreach (var configWindow in clConfigWindow.GetAll())
            {
                _configWindows.Add(configWindow);
            }

            SelectedConfigWindow = _configWindows.FirstOrDefault(cw => cw.Guid == selectedGuid);
        }

        private bool HasSelection()
        {
            return SelectedConfigWindow != null;
        }

        private void AddInternal()
        {
            var windowVm = IoCServiceViewModels.Instance.Get<IConfigWindowEditWindowVm>();
            windowVm.ConfigWindowEditVm.Add();
            ShowEditor(windowVm);
        }

        private void EditInternal()
        {
            var windowVm = IoCServiceViewModels.Instance.Get<IConfigWindowEditWindowVm>();
            windowVm.ConfigWindowEditVm.Edit(SelectedConfigWindow.Guid);
            ShowEditor(windowVm);
        }

        /// <summary>
        /// The list is reloaded only when the editor was applied.
        /// </summary>
        private void ShowEditor(IConfigWindowEditWindowVm windowVm)
        {
            // With no handler attached, no editor is shown, and the reload below depends only on
            // the DialogResult left by Add or Edit.
            if (OnConfigWindowEditShow != null)
            {
                OnConfigWindowEditShow(this, new ConfigWindowEditShowEventArgs(windowVm));
            }

            // This is read after the handler returns, which is after the editor has closed.
            if (windowVm.ConfigWindowEditVm.DialogResult == DialogResultForm.Ok)
            {
                Initialization();
            }
        }

        /// <summary>
        /// Asks first; the layout is marked deleted and saved, then dropped from the list.
        /// </summary>
        private void DeleteInternal()
        {
            var configWindow = SelectedConfigWindow;

            // Any answer other than Ok leaves the layout untouched.
            if (MessageBoxTask.RunTask(string.Format(Resources.ConfigWindowListVm_DeleteConfirm, configWindow.Name), true) != DialogResultForm.Ok)
            {
                return;
            }

            // Marking it deleted before Save makes the save store a deletion, and only then is the
            // row dropped locally.
            configWindow.SetDeleted();
            configWindow.Save();

            _configWindows.Remove(configWindow);
            SelectedConfigWindow = null;
        }
    }
}
