using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs;

namespace GARVOLIX.ViewModels.Surveillance
{
    /// <summary>
    /// Список сохранённых раскладок (представлений) окна наблюдения и выбор схемы для новой.
    /// Выбор, новая раскладка и выбор схемы сообщаются событием OnSelectedSurveillanceChanged;
    /// окно наблюдения применяет присланную раскладку.
    /// </summary>
    public class SavedGridsListBoxVm : ViewModelBase, ISavedGridsListBoxVm
    {
        private readonly AsyncObservableCollection<clSurvGrid> _survGrids = new AsyncObservableCollection<clSurvGrid>();
        private List<clGridScheme> _schemes = new List<clGridScheme>();
        private clSurvGrid _selectedSurvGrid;
        private clGridScheme _choicedScheme;
        private bool _isOpenSchemeList;
        private clSurvGrid _gridToRemove;

        public SavedGridsListBoxVm()
        {
            SurvClickCommand = new DelegateCommand(() => RaiseSelectedSurveillanceChanged(SelectedSurvGrid));
            RemoveCommand = new DelegateCommand<clSurvGrid>(RequestRemove);
            NewGridCommand = new DelegateCommand(NewGrid);
            TrueFlagIsOpenSchemeListCommand = new DelegateCommand(() => IsOpenSchemeList = true);
            FalseFlagIsOpenSchemeListCommand = new DelegateCommand(() => IsOpenSchemeList = false);
        }

        public clSurvGrid SelectedSurvGrid
        {
            get { return _selectedSurvGrid; }
            set
            {
                if (Equals(_selectedSurvGrid, value))
                    return;
                _selectedSurvGrid = value;
                RaisePropertyChanged("SelectedSurvGrid");
                RaiseSelectedSurveillanceChanged(value);
            }
        }

        public AsyncObservableCollection<clSurvGrid> SurvGrids
        {
            get { return _survGrids; }
        }

        public List<clGridScheme> Schemes
        {
            get { return _schemes; }
        }

        /// <summary>
        /// Choosing a scheme in the open scheme list closes it and hands on the current layout's
        /// cells in the chosen scheme, as a new, not yet saved layout. Set while the list is
        /// closed (the panel marks the scheme of the layout it has just laid out), it only marks.
        /// </summary>
        public clGridScheme ChoicedScheme
        {
            get { return _choicedScheme; }
            set
            {
                _choicedScheme = value;
                RaisePropertyChanged("ChoicedScheme");
                var isChosenFromList = IsOpenSchemeList;
                IsOpenSchemeList = false;
                if (value == null || !isChosenFromList)
                    return;

                var grid = CreateGrid(value);
                if (SelectedSurvGrid != null)
                    grid.CellCollection = SelectedSurvGrid.CellCollection.ToList();
                RaiseSelectedSurveillanceChanged(grid);
            }
        }

        public bool IsSurveillanceEditAvailableSavedGridsListBox
        {
            get { return UserSecurityOperationsHelper.IsSurveillanceEditAvailable; }
        }

        public bool IsOpenSchemeList
        {
            get { return _isOpenSchemeList; }
            set
            {
                if (_isOpenSchemeList == value)
                    return;
                _isOpenSchemeList = value;
                RaisePropertyChanged("IsOpenSchemeList");
            }
        }

        public DelegateCommand SurvClickCommand { get; private set; }

        public DelegateCommand<clSurvGrid> RemoveCommand { get; private set; }

        public DelegateCommand NewGridCommand { get; private set; }

        public DelegateCommand TrueFlagIsOpenSchemeListCommand { get; private set; }

        public DelegateCommand FalseFlagIsOpenSchemeListCommand { get; private set; }

        public event EventHandler<SurveillanceChangedEventArgs> OnSelectedSurveillanceChanged;

        public event EventHandler<MessageBoxEventArgs> RemoveRequest;

        /// <summary>
        /// Deletes the layout asked for by RemoveCommand (or the selected one) on the server and
        /// drops it from the list; a deleted selection moves to the first layout left. System
        /// layouts and users without the edit right are refused with a message.
        /// </summary>
        public void RemoveSurveillance()
        {
            var grid = _gridToRemove ?? SelectedSurvGrid;
            _gridToRemove = null;
            if (grid == null)
                return;

            if (grid.IsSystemGrid || !UserSecurityOperationsHelper.IsSurveillanceEditAvailable)
            {
                MessageBoxTask.RunTask(Resources.SavedGridsListBoxVm_RequestDeleteLayoutNotExecuted);
                return;
            }

            grid.SetDeleted();
            grid.Save();
            SurvGrids.Remove(grid);

            if (Equals(SelectedSurvGrid, grid))
                SelectedSurvGrid = SurvGrids.FirstOrDefault();
        }

        /// <summary>
        /// Reads the saved layouts and the schemes from the server.
        /// </summary>
        public void Initialization()
        {
            _schemes = clGridScheme.GetSchemes().OrderBy(scheme => scheme.CellListLength).ToList();
            RaisePropertyChanged("Schemes");

            SurvGrids.Clear();
            foreach (var grid in clSurvGrid.GetGrids())
                SurvGrids.Add(grid);
            RaisePropertyChanged("IsSurveillanceEditAvailableSavedGridsListBox");
        }

        public void Dispose()
        {
            OnSelectedSurveillanceChanged = null;
            RemoveRequest = null;
            SurvGrids.Clear();
        }

        /// <summary>
        /// Asks the window to confirm; the layout is deleted only when the answer is yes.
        /// </summary>
        private void RequestRemove(clSurvGrid grid)
        {
            if (grid == null)
                return;

            _gridToRemove = grid;
            var args = new MessageBoxEventArgs(Resources.SavedGridsListBoxVm_DeleteConfirm);
            var handler = RemoveRequest;
            if (handler != null)
                handler(this, args);

            if (args.DialogResult == true)
                RemoveSurveillance();
            else
                _gridToRemove = null;
        }

        /// <summary>
        /// An empty layout in the scheme of the selected layout (or the smallest scheme).
        /// </summary>
        private void NewGrid()
        {
            var scheme = SelectedSurvGrid != null && SelectedSurvGrid.Scheme != null
                ? SelectedSurvGrid.Scheme
                : Schemes.FirstOrDefault();
            if (scheme == null)
                return;
            RaiseSelectedSurveillanceChanged(CreateGrid(scheme));
        }

        private static clSurvGrid CreateGrid(clGridScheme scheme)
        {
            var grid = new clSurvGrid
                {
                    Guid = Guid.NewGuid(),
                    Name = Resources.SaveSurveillanceWindowVm_NewName,
                    Scheme = scheme
                };
            grid.SetCreated();
            return grid;
        }

        private void RaiseSelectedSurveillanceChanged(clSurvGrid grid)
        {
            if (grid == null)
                return;
            var handler = OnSelectedSurveillanceChanged;
            if (handler != null)
                handler(this, new SurveillanceChangedEventArgs(grid));
        }
    }
}
