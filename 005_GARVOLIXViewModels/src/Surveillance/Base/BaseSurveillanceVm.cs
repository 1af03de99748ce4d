/*
 * Keeps one surveillance grid in step with one panel controller. A new grid is applied to the
 * panel, and its cells are then loaded on a background task. That task builds every cell
 * controller first and then starts one more task per cell to add it and start its video. All of
 * these tasks share a cancellation token, which the next load or Dispose cancels. AddChannel
 * places a single channel at once: it may switch the grid to the next scheme and picks the stream
 * type from cached settings. SetPanel has to be called before most members do anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DevExpress.Xpf.Editors.Helpers;
using GARVOLIX.Client;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.DataCaching;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces;
using GARVOLIX.ViewModels.Helpers;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.ConfigClient;
using GARVOLIX.MarshalObjects.Utils;

namespace GARVOLIX.ViewModels.Surveillance.Base
{
    public abstract partial class BaseSurveillanceVm<TPanelController> : ViewModelBase, ISurveillanceVm<TPanelController>, IDisposable, IEventConsumer, ISubscribeDragDrop
        where TPanelController : class, ISurveillanceLayoutPanelController
    {
        /// <summary>
        /// Static, so every instance shares it; it holds the stream settings read by
        /// GetDefaulStreamType.
        /// </summary>
        private static readonly IClientCache _clientCache = IoCClient.Instance.Get<IClientCache>();

        private readonly ISystemPerimeters _systemPerimeters = SystemPerimeters.Instance;

        private clSurvGrid _selectedSurveillance;
        private bool _isLoading;

        /// <summary>
        /// Replaced on each load, while tasks that are already running keep the token they were
        /// given. Cancelling the current source therefore stops only the latest load.
        /// </summary>
        private CancellationTokenSource _addChannelTokenSource = new CancellationTokenSource();

        protected TPanelController _panelController;
        private ISurveillanceCellController _selectedCellVm;

        /// <summary>
        /// The perimeter subscription made here is removed again in Dispose.
        /// </summary>
        protected BaseSurveillanceVm()
        {
            IoCServiceViewModels.Instance.Get<IConfigCellVideoVm>().Initialization();
            _systemPerimeters.OnPerimeterChanged += _systemPerimeters_OnPerimeterChanged;
        }

        private void _systemPerimeters_OnPerimeterChanged(object sender, GARVOLIX.MarshalObjects.NodePerimeter.PerimeterEventArgs.PerimeterChangedEventArgs e)
        {
            if (e.EventChanged.State != PerimeterState.Remove)
                return;

            // Before SetPanel, CellVms is an empty collection, so the loop below never reaches the
            // null panel.
            var device = new clDevice(e.EventChanged.Device);
            // ToList takes a copy before cells are removed from the panel.
            var cells = CellVms.Where(cellVm => cellVm.Channel.CoupledDevice.Equals(device)).ToList();

            foreach (var cell in cells)
            {
                _panelController.RemoveCell(cell);
            }
        }

        private void _panelController_OnChangedGrid(object sender, EventArgs e)
        {
            // Keeps SelectedSurveillance matching whatever grid the panel switched to; the setter
            // raises nothing when the value is unchanged.
            SelectedSurveillance = _panelController.Grid;
        }

        protected abstract ISurveillanceCellController CreateCellVm(TPanelController panelController, clSurvCell survCell);

        #region SurveillanceVm Members

        public clSurvGrid SelectedSurveillance
        {
            get { return _selectedSurveillance; }
            protected set
            {
                if (_selectedSurveillance == value)
                    return;
                _selectedSurveillance = value;
                RaisePropertyChanged(() => SelectedSurveillance);
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                if (_isLoading == value)
                {
                    return;
                }
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        public AsyncObservableCollection<ISurveillanceCellController> CellVms
        {
            get
            {
                // A fresh empty collection is returned on every call, so anything added to it is
                // lost.
                if (_panelController == null)
                    return new AsyncObservableCollection<ISurveillanceCellController>();

                return _panelController.CellVms;
            }
        }

        public ISurveillanceCellController SelectedCellVm
        {
            get
            {
                return _selectedCellVm;
            }
            set
            {
                _selectedCellVm = value;
                // The PTZ panel shows the chosen cell's PTZ model: it is checked and filled once
                // (its lists are added to), and checked again while the channel has no PTZ.
                if (value != null && value.PtzVm != null && !value.IsPtz)
                    value.PtzVm.LoadAsync();
                RaisePropertyChanged(() => SelectedCellVm);
            }
        }

        public virtual void SetPanel(TPanelController panelController)
        {
            // Only the first panel is kept; later calls change nothing.
            if (_panelController != null)
                return;
            _panelController = panelController;
            _panelController.OnChangedGrid += _panelController_OnChangedGrid;
            // Channels dropped on the panel (its view's AddChannel) come back through here.
            SubscribeDragDrop.Instance.Subscribe(this);
        }

        public TPanelController GetPanel()
        {
            return _panelController;
        }

        public virtual void Initialization(clSurvGrid grid = null)
        {
            InitializationInternal(grid);
        }

        public virtual void AddChannels(IEnumerable<clChannel> channels, int position = -1)
        {
            if (!UserSecurityOperationsHelper.IsSurveillanceEditAvailable)
                return;

            // Computed once. Each AddChannel call below then asks the panel again for a free
            // position starting from it.
            int curPosition = _panelController.GetFirstFreePosition(position);

            if (channels != null)
            {
                // Count() enumerates the sequence once before the loop enumerates it again.
                // Prepare learns the start position and the number of channels before any is
                // added.
                _panelController.Prepare(curPosition, channels.Count());
                foreach (var channel in channels)
                {
                    AddChannel(channel, curPosition);
                }
            }
            
        }

        /// <summary>
        /// Channels dropped on a panel: only the window whose panel took the drop adds them.
        /// </summary>
        public void AddChannels(IDragSource destionation, IEnumerable<clChannel> list, int position = -1)
        {
            // Every subscribed view model receives each drop, and this reference check limits the
            // adding to the one whose panel is the destination.
            if (ReferenceEquals(destionation, _panelController))
                AddChannels(list, position);
        }
        
        public virtual ISurveillanceCellController AddChannel(clChannel channel, int position = -1, bool isSelected = true)
        {
            if (_panelController == null)
            {
                return null;
            }

            // Decided before the new cell is added, so the open-cell count used for it excludes
            // this channel.
            MarshalStreamTypes surfaceType = GetDefaulStreamType();

            int curPosition = _panelController.GetFirstFreePosition(position);

            // When the panel reports that curPosition needs another scheme, the grid is rebuilt
            // from the next scheme. It keeps the current Guid and is marked as a system grid. It
            // is applied with isCopyChannels true so the existing cells are not removed.
            if (_panelController.CheckChangeNextSheme(false, curPosition))
            {
                var scheme = _panelController.GetNextSheme();
                if (scheme != null)
                {
                    var guid = SelectedSurveillance.Guid;
                    var newSurvGrid = scheme.ParseScheme();
                    newSurvGrid.Guid = guid;
                    newSurvGrid.SetCreated();
                    newSurvGrid.ResetEdited();
                    newSurvGrid.IsSystemGrid = true;
                    InitializationInternal(newSurvGrid, true);
                }
            }
            
            // The cell records the current grid's Guid, the position and the channel, along with
            // the chosen stream type.
            var defaultCell = new clSurvCell(SelectedSurveillance.Guid, curPosition, channel.Guid)
                {
                    Guid = Guid.NewGuid(),
                    Channel = channel,
                    IsCreated = true,
                    IsEdited = false,
                    SelectedStreamTypeId = (int)surfaceType,
                    KeepAspectRatio = false
                };
            var cell = CreateCellVm(_panelController, defaultCell);

            // PrepareAddCell, AddCell and then StartVideo: the same order the background load
            // follows.
            _panelController.PrepareAddCell(cell);
            _panelController.AddCell(cell, isSelected);
            cell.StartVideo();
            return cell;
        }

        #endregion SurveillanceVm Members

        #region Private

        private clConfigServer GetMainServer()
        {
            var server = GARVOLIX.Task.Core.DiscoveryServers.ServerHolder.Instance.GetServer(ClientParameters.ConfigurationServerId);
            return clConfigServer.GetByUrl(server.Address);
        }

        private MarshalStreamTypes GetDefaulStreamType()
        {
            var key = "BaseSurveillanceVm_GetDefaulStreamType_" + ClientParameters.ConfigurationServerId;
            clStreamsSettings settings;
            // On a cache miss the settings are loaded from the configuration server's record.
            if (!_clientCache.Get(key, out settings))
                settings = clStreamsSettings.Load(GetMainServer());
            
            // Without settings, or with additional streams switched off, every cell opens the main
            // stream.
            if (settings == null || !settings.SelectAdditionalStream)
                return MarshalStreamTypes.MainStream;

            // Zero open cells means every new cell takes ExtraStream1.
            if (settings.NumberOpenCells == 0)
                return MarshalStreamTypes.ExtraStream1;
                
            // Example: with NumberOpenCells 4 and 3 cells open the new cell gets MainStream; with
            // 4 open it gets ExtraStream1.
            MarshalStreamTypes surfaceType = _panelController.CellVms.Count >= settings.NumberOpenCells
                ? MarshalStreamTypes.ExtraStream1
                : MarshalStreamTypes.MainStream;

            // Only calls that reach this line store the settings, with a 5-second lifetime. This
            // includes calls whose settings came from the cache.
            _clientCache.Put(key, settings,  TimeSpan.FromSeconds(5));

            return surfaceType;
        }

        /// <summary>
        /// Without surveillance edit rights the request is silently ignored.
        /// </summary>
        public virtual void RemoveCell(ISurveillanceCellController cellController)
        {
            if (!UserSecurityOperationsHelper.IsSurveillanceEditAvailable)
                return;

            _panelController.RemoveCell(cellController);
        }

        private void LoadSurvThread(List<clSurvCell> cellCollection)
        {
            // Cancels the previous load even when the new collection is empty, so switching to an
            // empty grid still stops it.
            CancelLoadSurvThread();

            if (cellCollection == null || cellCollection.Count == 0)
                return;

            _addChannelTokenSource = new CancellationTokenSource();
            var token = _addChannelTokenSource.Token;

            var thread = new ThreadedTask(delegate
            {
                // All controllers are created and prepared, ordered by GridPosition, before any of
                // them is added.
                var controllers = CreateSurveillanceCellControllers(cellCollection, token);
                int count = 0;
                foreach (ISurveillanceCellController cellController in controllers)
                {
                    if (token.IsCancellationRequested)
                    {
                        // Only controllers not yet handed to AddCellThread are discarded here; the
                        // ones already handed over react to the same token in their own tasks.
                        DiscardControllers(controllers.Skip(count));
                        token.ThrowIfCancellationRequested();
                    }
                    count ++;
                    // Only the last cell is selected. With 3 cells, count reaches 3 on the third,
                    // so isSelect is true only for that one.
                    AddCellThread(cellController, token, count == cellCollection.Count);
                }
            }, null, "load surv", true);
            thread.Start();
        }

        private IEnumerable<ISurveillanceCellController> CreateSurveillanceCellControllers(List<clSurvCell> cellCollection, CancellationToken token)
        {
            var list = new List<ISurveillanceCellController>();

            foreach (var survCell in cellCollection.OrderBy(c => c.GridPosition).ToList())
            {
                if (token.IsCancellationRequested)
                {
                    // Controllers prepared before the cancellation are disposed and taken back out
                    // of the panel.
                    DiscardControllers(list);
                    token.ThrowIfCancellationRequested();
                }

                var controller = CreateController(survCell);
                _panelController.PrepareAddCell(controller);
                list.Add(controller);
            }
            return list;
        }

        /// <summary>
        /// Disposes controllers of a cancelled load and takes them back out of the panel.
        /// </summary>
        private void DiscardControllers(IEnumerable<ISurveillanceCellController> controllers)
        {
            foreach (var controller in controllers)
            {
                controller.Dispose();
                _panelController.RemoveCell(controller);
            }
        }

        public void CheckUserRights()
        {
            CellVms.ForEach(cell => cell.CheckUserRights());
        }

        private void CancelLoadSurvThread()
        {
            // Skips a source that is missing or already cancelled.
            if (_addChannelTokenSource != null && !_addChannelTokenSource.IsCancellationRequested)
            {
                _addChannelTokenSource.Cancel();
            }
        }

        /// <summary>
        /// Hook for derived classes, called by Dispose after cancelling the load and before
        /// anything is unsubscribed.
        /// </summary>
        protected virtual void DisposeInternal()
        {  }

        protected virtual void InitializationInternal(clSurvGrid newSurvGrid, bool isCopyChannels = false)
        {
            // A null grid, or one equal to the current grid, triggers no reload.
            if (newSurvGrid == null)
                return;

            if (newSurvGrid.Equals(SelectedSurveillance))
                return;
            
            // Stored before the panel check, so a grid given before SetPanel is kept and can be
            // applied later.
            SelectedSurveillance = newSurvGrid;
            if (_panelController == null)
            {
                return;
            }
            try
            {
                // The finally block resets the flag even if ApplyGrid or starting the load throws.
                _panelController.IsInitialization = true;
                CancelLoadSurvThread();
                if (!isCopyChannels)
                {
                    // Without isCopyChannels, the panel is emptied before the new grid is applied.
                    _panelController.RemoveAll();
                }
                
                _panelController.ApplyGrid(newSurvGrid);
                LoadSurvThread(newSurvGrid.CellCollection);
            }
            finally
            {
                _panelController.IsInitialization = false;
            }
        }
        
        private void AddCellThread(ISurveillanceCellController controller, CancellationToken token, bool isSelect)
        {
            var thread = new ThreadedTask(delegate
            {
                try
                {
                    // Checked before and after each step; cancellation at any point disposes the
                    // controller and removes its cell.
                    token.ThrowIfCancellationRequested();

                    _panelController.AddCell(controller, isSelect);
                    token.ThrowIfCancellationRequested();

                    controller.StartVideo();
                    token.ThrowIfCancellationRequested();
                }
                catch (OperationCanceledException)
                {
                    controller.Dispose();
                    _panelController.RemoveCell(controller);   
                }
            },
            delegate
            {
                _panelController.RemoveCell(controller);   
            },
            string.Format("add channel {0} to surv", controller.Channel.Guid),
            true);
            thread.Start();
        }

        #endregion Private
        
        #region IEventConsumer Members

        public void ConsumeEvent(EventDataBase eventData)
        {
            // Only UserChanged is handled, and it re-checks every cell's user rights.
            eventData.Consume<UserChanged>(UserChangedExecute);
        }

        private void UserChangedExecute(UserChanged data)
        {
            CheckUserRights();
        }

        #endregion IEventConsumer Members

        #region IDisposable Members

        public void Dispose()
        {
            // Cancelling first makes pending cell tasks stop at their next token check instead of
            // adding cells to a panel that is being emptied.
            CancelLoadSurvThread();
            DisposeInternal();
            _systemPerimeters.OnPerimeterChanged -= _systemPerimeters_OnPerimeterChanged;
            SubscribeDragDrop.Instance.UnSubscribe(this);
            if (_panelController != null)
            {
                _panelController.OnChangedGrid -= _panelController_OnChangedGrid;
                _panelController.RemoveAll();
                // The panel's view is disposed only after all its cells have been removed.
                _panelController.GetControllerView().Dispose();
            }
        }

        #endregion IDisposable Members
    }
}
