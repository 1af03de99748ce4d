using System;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.ConfigWindows;
using GARVOLIX.Client.Wcf;
using GARVOLIX.MarshalObjects.Marshal.ConfigWindows;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.Configs.ConfigWindows
{
    /// <summary>
    /// Which window layout each user gets on each workplace: one row per stored assignment. A
    /// row's layout can be copied to the rows the view shows or to every row; Apply stores the
    /// changed rows.
    /// </summary>
    public class ConfigUserWindowListVm : ViewModelBase, IConfigUserWindowListVm
    {
        private readonly ObservableCollection<IConfigUserWindowVm> _configUserWindows = new ObservableCollection<IConfigUserWindowVm>();
        private ObservableCollection<IConfigUserWindowVm> _visibleRows = new ObservableCollection<IConfigUserWindowVm>();
        private IConfigUserWindowVm _selectedConfigUserWindow;
        private bool _isNoCreatedJobs;
        private AsyncProgressCommand _applyCommand;
        private DelegateCommand _copySomeCommand;
        private DelegateCommand _copyAllCommand;

        public ObservableCollection<IConfigUserWindowVm> ConfigUserWindows
        {
            get { return _configUserWindows; }
        }

        public IConfigUserWindowVm SelectedConfigUserWindow
        {
            get { return _selectedConfigUserWindow; }
            set
            {
                _selectedConfigUserWindow = value;
                RaisePropertyChanged("SelectedConfigUserWindow");
            }
        }

        /// <summary>
        /// True while no assignment is stored yet, so the list has nothing to show.
        /// </summary>
        public bool IsNoCreatedJobs
        {
            get { return _isNoCreatedJobs; }
            set
            {
                _isNoCreatedJobs = value;
                RaisePropertyChanged("IsNoCreatedJobs");
            }
        }

        public AsyncProgressCommand ApplyCommand
        {
            get { return _applyCommand ?? (_applyCommand = new AsyncProgressCommand(ApplyInternal, CanApplyInternal)); }
        }

        /// <summary>
        /// Copies the selected row's layout to the rows the view shows.
        /// </summary>
        public DelegateCommand CopySomeCommand
        {
            get { return _copySomeCommand ?? (_copySomeCommand = new DelegateCommand(() => CopyTo(_visibleRows), CanCopy)); }
        }

        /// <summary>
        /// Copies the selected row's layout to every row.
        /// </summary>
        public DelegateCommand CopyAllCommand
        {
            get { return _copyAllCommand ?? (_copyAllCommand = new DelegateCommand(() => CopyTo(_configUserWindows), CanCopy)); }
        }

        /// <summary>
        /// Reloads the layouts and the stored assignments; the rows of the previous load stop
        /// listening for layout changes.
        /// </summary>
        public void Initialization()
        {
            foreach (var row in _configUserWindows.OfType<IDisposable>())
            {
                row.Dispose();
            }
            _configUserWindows.Clear();
            _visibleRows = new ObservableCollection<IConfigUserWindowVm>();
            SelectedConfigUserWindow = null;

            var configWindows = clConfigWindow.GetAll();
            foreach (var mConfigUserWindow in ProcessManager.GetConfigUserWindowFacade().GetAll())
            {
                _configUserWindows.Add(new ConfigUserWindowVm(configWindows, new clConfigUserWindow(mConfigUserWindow)));
            }

            IsNoCreatedJobs = _configUserWindows.Count == 0;
        }

        /// <summary>
        /// The view hands over the rows it shows (after filtering and sorting).
        /// </summary>
        public void SaveVisibleRowCollection(ObservableCollection<IConfigUserWindowVm> channelViewModelCollection)
        {
            _visibleRows = channelViewModelCollection ?? new ObservableCollection<IConfigUserWindowVm>();
        }

        private bool CanCopy()
        {
            return SelectedConfigUserWindow != null && SelectedConfigUserWindow.SelectedConfigWindow != null;
        }

        /// <summary>
        /// Each row takes the layout of its own list with the same Guid as the selected row's.
        /// </summary>
        private void CopyTo(ObservableCollection<IConfigUserWindowVm> rows)
        {
            var windowGuid = SelectedConfigUserWindow.SelectedConfigWindow.Guid;
            foreach (var row in rows)
            {
                var window = row.ConfigWindowList.FirstOrDefault(w => w.Guid == windowGuid);
                if (window != null)
                {
                    row.SelectedConfigWindow = window;
                }
            }
        }

        private bool CanApplyInternal()
        {
            return _configUserWindows.Any(row => row.IsEdit);
        }

        /// <summary>
        /// Runs in the background: the changed rows are stored in one call, then the list is
        /// loaded again on the UI thread.
        /// </summary>
        private void ApplyInternal()
        {
            var changed = _configUserWindows.Where(row => row.IsEdit).Select(row => row.GetResult()).ToList();
            var marshals = changed.Select(userWindow => new MarshalConfigUserWindow
                                                             {
                                                                 Guid = userWindow.Guid,
                                                                 IsCreated = userWindow.IsCreated,
                                                                 IsEdited = true,
                                                                 IsDeleted = userWindow.IsDeleted,
                                                                 UserGuid = userWindow.UserGuid,
                                                                 ConfigClientGuid = userWindow.ConfigClientGuid,
                                                                 ConfigWindowGuid = userWindow.ConfigWindowGuid
                                                             }).ToList();

            ProcessManager.GetConfigUserWindowFacade().Save(marshals);

            DispatcherHelper.CheckBeginInvokeOnUI(Initialization);
        }
    }
}
