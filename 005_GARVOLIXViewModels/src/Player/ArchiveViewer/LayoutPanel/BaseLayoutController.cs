/*
 * Base layout controller for the archive viewer grid. It owns the cell controllers, limits layouts
 * to four named grid schemes, and places playlists into cells, growing the layout when all cells
 * are in use. Subclasses supply the view and apply schemes, and CurrentGridScheme must be set
 * before PlaceOnLayout or GetNextScheme run. Closing a cell or turning sync off selects the first
 * attached cell. As a command handler, it manages CloseAll itself and passes other commands to a
 * dispatcher.
 */
using System;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Cell;
using GARVOLIX.ViewModels.Player.ArchiveViewer.EventArgs;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Playlist;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;
using GARVOLIX.ViewModels.Surveillance.MenuCommands;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;
using System.Linq;
using GARVOLIX.ViewModels.Helpers;
using System.Collections.ObjectModel;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.LayoutPanel
{
    public abstract class BaseLayoutController : ILayoutController
    {
        #region Fields
        protected ILayoutView LayoutView;
        /// <summary>
        /// Created once and exposed read-only, so anything bound to ViewCellControllers always sees
        /// the same instance.
        /// </summary>
        readonly AsyncObservableCollection<ICellController> _viewCellControllers;
        /// <summary>
        /// Set by PlaceOnLayout just before it may switch layouts, so it already holds the target
        /// when ApplyLayout runs.
        /// </summary>
        protected clGridScheme NextScheme;
        #endregion

        #region ctor

        public abstract void ApplyLayout(clGridScheme gridScheme);

        public abstract ILayoutView GetControllerView();

        public abstract event EventHandler<CellFocusedEventArgs> OnCellFocused;

        public clGridScheme CurrentGridScheme { get; protected set; }

        public abstract void SetControllerView(IView view);

        protected BaseLayoutController()
        {
            _viewCellControllers = new AsyncObservableCollection<ICellController>();
            CreateGridSchemes();
        }

        /// <summary>
        /// Keeps only the schemes named 1x, 4x, 9x and 16x, in the order GetSchemes returns them;
        /// GetNextScheme does its own sorting by cell count.
        /// </summary>
        private void CreateGridSchemes()
        {
            GridSchemes = (clGridScheme.GetSchemes().Where(gridSheme => gridSheme.SchemeName == "1x"
                                                                       || gridSheme.SchemeName == "4x"
                                                                       || gridSheme.SchemeName == "9x"
                                                                       || gridSheme.SchemeName == "16x")).ToObservableCollection();
        }

        private readonly CommandDispatcher _dispatcher = new CommandDispatcher();
        #endregion

        #region Public properties
        
        /// <summary>
        /// Closes attached cells the new scheme has no room for, by index: going from 9 cells to 4
        /// closes the attached ones at indices 4 to 8. Nothing happens if either scheme is null or
        /// the new one is not smaller.
        /// </summary>
        protected void DropCells(clGridScheme scheme)
        {
            if (CurrentGridScheme != null && scheme != null)
            {
                var currentCellCount = CurrentGridScheme.CellListLength;
                var newCellCount = scheme.CellListLength;
                if (currentCellCount > newCellCount)
                {
                    for (var i = newCellCount; i < currentCellCount; i++)
                    {
                        if (ViewCellControllers[i].IsAttached)
                        {
                            ViewCellControllers[i].Close();
                        }
                    }
                }
            }
        }

        public AsyncObservableCollection<ICellController> ViewCellControllers
        {
            get { return _viewCellControllers; }
        }

        public ObservableCollection<clGridScheme> GridSchemes { get; private set; }

        public void MinimizeExpandedCell()
        {
            // Passes the first expanded cell to its Expand method; nothing happens when no cell is
            // expanded.
            var currentCell = ViewCellControllers.FirstOrDefault(controller => controller.IsExpanded);
            if (currentCell != null)
            {
                currentCell.Expand();
            }
        }

        /// <summary>
        /// Given a cell number, attaches the playlist to the cell with that LayoutPosition and
        /// returns false if there is none. Otherwise, it takes the first unattached cell. When the
        /// attached cells already fill the current scheme, it first applies the next larger scheme,
        /// or at the largest shows a message and throws BusinessLogicException.
        /// </summary>
        public bool PlaceOnLayout(IPlaylist playlist, int cellNum = -1)
        {
            if (cellNum > _viewCellControllers.Count)
            {
                return false;
            }
            if (cellNum >= 0)
            {
                var cell = _viewCellControllers.FirstOrDefault(x => x.LayoutPosition == cellNum);
                if (cell != null)
                {
                    cell.AttachPlaylist(playlist);
                    cell.OnClose += CellOnClose;
                    return true;
                }
                return false;
            }

            //Add channel to spare cell
            var nextEmptyCell = _viewCellControllers.FirstOrDefault(x => x.IsAttached == false);
            var attachedCellCount = ViewCellControllers.Count(controller => controller.IsAttached);
            //Minimize expanded cell
            MinimizeExpandedCell();

            NextScheme = GetNextScheme();

            // For example, with four attached cells and a current scheme of four cells, the next
            // larger scheme is applied before attaching.
            if (attachedCellCount >= CurrentGridScheme.CellListLength)
            {
                if (NextScheme != null)
                {
                    ApplyLayout(NextScheme);
                }
                else
                {
                    MessageBoxTask.RunTask(Resources.BaseLayoutController_ClearCellForAdd);
                    throw new GARVOLIX.Exceptions.BusinessLogicException(Resources.BaseLayoutController_ClearCellForAdd);

                }
            }
            if (nextEmptyCell != null)
            {
                nextEmptyCell.AttachPlaylist(playlist);
                nextEmptyCell.OnClose += CellOnClose;
                return true;
            }
            return false;
        }

        private bool _isSynchEnabled;
        /// <summary>
        /// Turning sync on clears every cell selection, and turning it off selects the first
        /// attached cell again; both happen on every assignment.
        /// </summary>
        public bool IsSynchEnabled
        {
            get { return _isSynchEnabled; }
            set
            {
                _isSynchEnabled = value;
                if (_isSynchEnabled)
                {
                    DeselectAllCells();
                }
                else
                {
                    FocusOnFirstAttachedCell();
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Sorts by cell count and returns the smallest scheme larger than the current one, or null
        /// at the largest; CurrentGridScheme must not be null.
        /// </summary>
        protected clGridScheme GetNextScheme()
        {
            var orderedGridSchemes = GridSchemes.OrderBy(gridScheme => gridScheme.CellListLength);
            return orderedGridSchemes.FirstOrDefault(s => s.CellListLength > CurrentGridScheme.CellListLength);
        }

        /// <summary>
        /// Refocuses first, then unsubscribes from the sender so a later attachment to the same
        /// cell adds exactly one handler.
        /// </summary>
        private void CellOnClose(object sender, System.EventArgs eventArgs)
        {
            FocusOnFirstAttachedCell();
            var cellController = sender as ICellController;
            if (cellController != null)
            {
                cellController.OnClose -= CellOnClose;
            }
        }

        public void FocusOnFirstAttachedCell()
        {
            var firstAttachedCell = ViewCellControllers.FirstOrDefault(x => x.IsAttached);
            if (firstAttachedCell != null)
            {
                firstAttachedCell.SelectCell();
            }
        }

        public void DeselectAllCells()
        {
            foreach (var cell in ViewCellControllers)
            {
                cell.IsSelected = false;
            }
        }

        public void ExpandCell(ICellController cellController)
        {
            // Ignores null cells, a missing view and cells from another layout; otherwise it
            // toggles between normal and maximized according to IsExpanded.
            if (cellController == null || LayoutView == null || !ViewCellControllers.Contains(cellController))
            {
                return;
            }
            if (cellController.IsExpanded)
            {
                LayoutView.NormalizeCell(cellController);
            }
            else
            {
                LayoutView.MaximizeCell(cellController);
            }
        }

        public void CloseAll()
        {
            foreach (var cell in ViewCellControllers)
            {
                cell.Close();
            }
        }

        #endregion

        /// <summary>
        /// Forwards to the layout view without a null check, so LayoutView must be assigned first.
        /// </summary>
        public void SubscribeEmptyCellEvents(ICellController cellController)
        {
            LayoutView.SubscribeEmptyCellEvents(cellController);
        }

        public void UnsubscribeEmptyCellEvents(ICellController cellController)
        {
            LayoutView.UnsubscribeEmptyCellEvents(cellController);
        }

        public virtual void ThrowToArchive(System.Collections.Generic.List<clChannel> foundChannels)
        {
        }

        /// <summary>
        /// CloseAll is enabled only with edit permission and at least one attached cell. Other
        /// commands go to the dispatcher, and a command it has no handler for counts as executable.
        /// </summary>
        public virtual bool CanExecute(ICommand command)
        {
            var result = UserSecurityOperationsHelper.IsSurveillanceEditAvailable;

            if (command.Id == SurveillanceCommands.CloseAll)
            {
                var attachedCell = ViewCellControllers.FirstOrDefault(controller => controller.IsAttached);
                return result
                       && ViewCellControllers != null && ViewCellControllers.Count > 0 && attachedCell != null;
            }

            bool handlerResult;
            if (_dispatcher.TryCanExecute(command, out handlerResult) == false)
                return true;

            return handlerResult;
        }

        /// <summary>
        /// Runs CanExecute first, so a disabled command stops here; otherwise the dispatcher
        /// decides, defaulting to true when it has no handler.
        /// </summary>
        public virtual bool BeforeExecute(ICommand command)
        {
            if (CanExecute(command) == false)
                return false;

            bool handlerResult;
            if (_dispatcher.TryBeforeExecute(command, out handlerResult) == false)
                return true;

            return handlerResult;
        }

        /// <summary>
        /// Only CloseAll is handled here; other commands are ignored unless a subclass overrides
        /// this.
        /// </summary>
        public virtual void Execute(ICommand command)
        {
            if (command.Id == SurveillanceCommands.CloseAll)
            {
                CloseAll();
            }
        }

        public virtual void Update(ICommand command) { }

        public virtual System.Collections.Generic.List<ICommand> GetCommands()
        {
            var res = new CommandList(this);
            res.Add(SurveillanceCommands.CloseAll, false);
            return res;
        }
    }
}
