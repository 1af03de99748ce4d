/*
 * Backs the search and export commands of a record tab. A search copies the filter's dates, times
 * and video types, then on a background task hands a parameter dictionary to the active tree and
 * waits for the tree's OnRefreshEnd. IsFinding and the CancellationTokenSource in _cts are the
 * shared state: IsFinding blocks a second search and the export commands while one runs, and the
 * token lets a cancel stop tree building. Subclasses supply the dictionary keys, the player flag
 * and how selected events are exported. The find and export paths read NavigationController and
 * FilterVm, so both are set before the commands run.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client;
using GARVOLIX.Client.ConfigClient.ConfigSettings;
using GARVOLIX.Client.ConfigClient.ConfigSettings.Settings.ArchiveTreeSettings;
using GARVOLIX.Client.Device;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.Autorization.Interfaces;
using GARVOLIX.ViewModels.FilterControl;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Holders.Data;
using GARVOLIX.ViewModels.TabCommandControls.EventArgs;
using GARVOLIX.ViewModels.TabControl;
using GARVOLIX.ViewModels.TreeSettingsDialog;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.Module.DriversDeviceTime.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using GARVOLIX.ViewModels.DownloadArchive;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using GARVOLIX.ViewModels.TreeViewControl.Module.DriversDeviceTime;

namespace GARVOLIX.ViewModels.TabCommandControls
{
    public abstract class TabCommandBaseControlVm : ViewModelBase, ITabCommandControlVm
    {
        private bool _isFindInProccess;
        private DelegateCommand _findCommand;
        private DelegateCommand _findCancelCommand;
        private DelegateCommand _exportEventCommand;
        private DelegateCommand _exportFragmentCommand;
        private IFilterVm _filterVm;

        /// <summary>
        /// Mirrors the TreeBuildingScenario setting. While it is true, a search sends only checked
        /// video types and needs at least one of them checked. It starts true and changes only when
        /// the settings dialog applies new settings.
        /// </summary>
        private bool _showTypesRecords = true;
        /// <summary>
        /// Token source for the current search. It is replaced before each search, disposed and set
        /// to null when the tree finishes refreshing, and its token reaches the tree as
        /// TreeBuildingCancellationToken.
        /// </summary>
        private CancellationTokenSource _cts = new CancellationTokenSource();

        /// <summary>
        /// Carries, across the background search, whether the first top node should be reported for
        /// playback when the refresh ends.
        /// </summary>
        private bool _shouldStartPlayFirstNode = false;

        /// <summary>
        /// Subscribes through the IoC container to login, which clears the active tree, and to
        /// applied tree settings, which refresh _showTypesRecords.
        /// </summary>
        protected TabCommandBaseControlVm()
        {
            IAutorizationVm autorizationVm = IoCClient.Instance.Get<IAutorizationVm>();
            autorizationVm.OnLogged += autorizationVm_LoggedIn;

            ITreeSettingsDialogVm treeSettingsDialogVm = IoCClient.Instance.Get<ITreeSettingsDialogVm>();
            treeSettingsDialogVm.ApplyNewSettings += treeSettingsDialogVm_OnApply;
        }

        private void treeSettingsDialogVm_OnApply(object sender,System.EventArgs e)
        {
            CheckDisplayRecordTypes();
        }

        /// <summary>
        /// Nothing happens while no navigation controller or no active tree is set.
        /// </summary>
        private void autorizationVm_LoggedIn(object sender, System.EventArgs e)
        {
            if (NavigationController == null)
                return;
            ITreeViewControlVm treeRecords = NavigationController.ActiveTreeControl;
            if (treeRecords != null)
                treeRecords.Clear();
        }

        /// <summary>
        /// A missing TreeBuildingScenario setting leaves the current value unchanged.
        /// </summary>
        private void CheckDisplayRecordTypes()
        {
            ISettingsSet settingsSet = IoCClient.Instance.Get<ISettingsSet>();
            TreeBuildingScenario treeBuildingScenario = settingsSet.GetSetting<TreeBuildingScenario>();
            if (treeBuildingScenario == null)
                return;

            _showTypesRecords = treeBuildingScenario.TypedValue;
        }

        /// <summary>
        /// Find is enabled only when no search runs, the filter has at least one selected node, the
        /// dates are not inverted and the video type rule passes. Only dates are compared, so equal
        /// begin and end dates with TimeBegin 18:00 and TimeEnd 08:00 still pass.
        /// </summary>
        private bool CanFindInternal()
        {
            return !_isFindInProccess &&
                FilterVm != null &&
                FilterVm.SelectedNodes != null &&
                FilterVm.SelectedNodes.Count > 0 &&
                FilterVm.DateBegin <= FilterVm.DateEnd &&
                ButtonCheckAvailability();
        }

        /// <summary>
        /// With types shown, at least one video type must be checked. With types hidden, every type
        /// is sent, so no check is made.
        /// </summary>
        private bool ButtonCheckAvailability()
        {
            if(_showTypesRecords)
                return FilterVm.VideoTypes != null && FilterVm.VideoTypes.Count(vt => vt.IsChecked) > 0;
            return true;
        }

        private void FindInternal()
        {
            FindInternal(false);
        }

        /// <summary>
        /// Copies the filter values on the calling thread so the background task works on a fixed
        /// snapshot. With types hidden, every video type is sent whatever its check box says.
        /// </summary>
        private void FindInternal(bool shouldPlayFirstNode)
        {
            IFilterVm filterVm = FilterVm;
            ITreeViewControlVm treeRecords = NavigationController.ActiveTreeControl;

            DateTime dateBegin = FilterVm.DateBegin;
            TimeSpan timeBegin = FilterVm.TimeBegin;
            DateTime dateEnd = FilterVm.DateEnd;
            TimeSpan timeEnd = FilterVm.TimeEnd;


            var videoTypes =
                _showTypesRecords ?
                     FilterVm.VideoTypes
                     .Where(vt => vt.IsChecked)
                     .Select(vt => vt.VideoTypeData).ToList() 
                     :  FilterVm.VideoTypes
                        .Select(vt => vt.VideoTypeData).ToList();


            // The previous token source is disposed and replaced before the task starts.
            if (_cts != null)
            {
                _cts.Dispose();
            }
            _cts = new CancellationTokenSource();

            System.Threading.Tasks.Task.Factory.StartNew(() => FindInternal(filterVm, treeRecords, dateBegin, timeBegin, dateEnd, timeEnd,
                videoTypes, shouldPlayFirstNode));
        }

        /// <summary>
        /// Cancel is enabled while a token source exists and has not been cancelled. Once
        /// OnRefreshEnd sets _cts to null, it is disabled.
        /// </summary>
        private bool CanFindCancelInternal()
        {
            return _cts != null && !_cts.IsCancellationRequested;
        }

        /// <summary>
        /// Does nothing unless a search is running. The source is cancelled and disposed but left
        /// in _cts, so CanFindCancelInternal turns false.
        /// </summary>
        private void FindCancelInternal()
        {
            if (!IsFinding)
                return;

            if (_cts != null)
            {
                _cts.Cancel();
                _cts.Dispose();
            }
        }

        /// <summary>
        /// Ends the search and drops the token source. If playback of the first node was asked for,
        /// it passes the first top node in FindRecordEndEventArgs, or null when the tree has no top
        /// nodes.
        /// </summary>
        private void treeRecords_OnRefreshEnd(object sender, System.EventArgs e)
        {
            IsFinding = false;
            if (_cts != null)
            {
                _cts.Dispose();
                _cts = null;
            }
            
            NodeViewData selectedNodeData = null;
            if (_shouldStartPlayFirstNode)
            {
                ITreeViewControlVm treeControl = sender as ITreeViewControlVm;
                if (treeControl != null)
                {
                    var topNodes = treeControl.GetTopNodes();
                    if (topNodes.Any())
                    {
                        selectedNodeData = topNodes.First();
                    }
                }
            }

            FindRecordEndEventArgs findRecordEndEventArgs =
                new FindRecordEndEventArgs(_shouldStartPlayFirstNode, selectedNodeData);

            // Cleared before the event is raised, since the value already travels in the event
            // args.
            _shouldStartPlayFirstNode = false;

            if (OnFindRecordEnd != null)
            {
                OnFindRecordEnd(this, findRecordEndEventArgs);
            }
            
            // Command CanExecute states are requeried on the UI thread, so Find and the export
            // buttons re-enable once IsFinding is false.
            DispatcherHelper.CheckBeginInvokeOnUI(CommandManager.InvalidateRequerySuggested);
        }

        /// <summary>
        /// Background half of a search. It returns without effect on a null filter or tree, while
        /// another search runs, or when the current token is already cancelled. Otherwise it marks
        /// the search as running before the tree is touched.
        /// </summary>
        private void FindInternal(IFilterVm filterVm, ITreeViewControlVm treeRecords, DateTime dateBegin,
            TimeSpan timeBegin, DateTime dateEnd, TimeSpan timeEnd, List<VideoTypeData> videoTypes, bool shouldStartPlayFirstNode = false)
        {
            if (filterVm == null || treeRecords == null)
                return;

            if (IsFinding)
            {
                return;
            }

            if (_cts != null && _cts.IsCancellationRequested)
                return;

            _cts = new CancellationTokenSource();
            IsFinding = true;

            _shouldStartPlayFirstNode = shouldStartPlayFirstNode;

            // Removing the handler before adding it keeps exactly one subscription, so repeated
            // searches on the same tree do not raise OnFindRecordEnd several times.
            treeRecords.OnRefreshEnd -= treeRecords_OnRefreshEnd;
            treeRecords.OnRefreshEnd += treeRecords_OnRefreshEnd;

            if (OnFindRecordStart != null)
            {
                OnFindRecordStart(this, new FindRecordStartEventArgs(dateBegin));
            }

            // Keys come from the subclass so each tree module finds its own parameters. Only the
            // token key is fixed here.
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters[KeyChannels] = filterVm.SelectedNodes;
            // DateTimeHelper.NewDate joins each date with its time of day into one bound.
            parameters[KeyDateTimeStart] = DateTimeHelper.NewDate(dateBegin, timeBegin);
            parameters[KeyDateTimeEnd] = DateTimeHelper.NewDate(dateEnd, timeEnd);
            parameters[KeyVideoTypes] = videoTypes;
            parameters["TreeBuildingCancellationToken"] = _cts.Token;
            parameters[KeyForceExpandNode] = shouldStartPlayFirstNode;

            treeRecords.IsAddNotDataNode = true;

            treeRecords.ApplyFilterParameters(parameters);

            // If the search is cancelled, an OperationCanceledException escapes here and the tab
            // refresh below is skipped.
            RemoveNodeByOtherDay(treeRecords, dateBegin);


            // The tab refresh is posted to the UI thread because this method runs on a worker
            // task.
            DispatcherHelper.CheckBeginInvokeOnUI(() => NavigationController.ActiveTabRefresh());
        }

        /// <summary>
        /// Drops selected nodes whose playable data starts on a different calendar day from the
        /// filter's begin date. Nodes whose data is not INodeDataPlay stay. For example, for a
        /// filter date D, a node starting at 23:50 on the day before D is removed, and one starting
        /// at 00:10 on D stays.
        /// </summary>
        protected virtual void RemoveNodeByOtherDay(ITreeViewControlVm tree, DateTime filterDate)
        {
            if (tree.SelectedNodeViewDatas != null && tree.SelectedNodeViewDatas.Count > 0)
            {
                // Removal happens in a second pass because changing the list inside the first
                // foreach would make its enumerator throw.
                List<NodeViewData> nodesRemove = new List<NodeViewData>();
                foreach (var item in tree.SelectedNodeViewDatas)
                {
                    var node = item;

                    // Each step checks the token, so a cancel during a large selection aborts with
                    // OperationCanceledException.
                    if (_cts != null)
                        _cts.Token.ThrowIfCancellationRequested();

                    var nodeData = node.NodeData as INodeDataPlay;
                    if (nodeData != null && nodeData.StartTime.Date != filterDate.Date)
                    {
                        nodesRemove.Add(node);
                    }

                }

                foreach (var item in nodesRemove)
                {
                    var node = item;
                    if (_cts != null)
                        _cts.Token.ThrowIfCancellationRequested();
                    tree.SelectedNodeViewDatas.Remove(node);
                }
            }

        }

        /// <summary>
        /// Event export is enabled only when no search runs and the active tree's selection passes
        /// CanExportNodes.
        /// </summary>
        protected virtual bool CanExportEventsInternal()
        {
            return !_isFindInProccess && CanExportNodes();
        }

        protected virtual void ExportEventsInternal()
        {
            ITreeViewControlVm treeRecords = NavigationController.ActiveTreeControl;

            // Date and time are joined by adding the time span. For example, a begin date at
            // midnight plus a TimeBegin of 08:30 gives 08:30 that day.
            DateTime dateTimeBegin = FilterVm.DateBegin.Add(FilterVm.TimeBegin);
            DateTime dateTimeEnd = FilterVm.DateEnd.Add(FilterVm.TimeEnd);

            if (treeRecords == null
                || treeRecords.SelectedNodeViewDatas == null
                || treeRecords.SelectedNodeViewDatas != null && treeRecords.SelectedNodeViewDatas.Count == 0)
            {
                //не должно отюбражаться пользователю. потому, что кнопка должна быть недоступной. 

                return;
            }

            ExportEventsInternal(treeRecords.SelectedNodeViewDatas, dateTimeBegin, dateTimeEnd);
        }

        /// <summary>
        /// Subclasses export the given selected nodes for the joined begin and end times.
        /// </summary>
        protected abstract void ExportEventsInternal(List<NodeViewData> nodes, DateTime start, DateTime end);

        protected virtual bool CanExportFragmentsInternal()
        {
            return !_isFindInProccess;
        }

        /// <summary>
        /// Uses the channel of the last multi-selected node if its data exposes one; otherwise both
        /// archive pages get a null channel. The local and device pages are both set to the
        /// filter's begin date before the view is asked to open them.
        /// </summary>
        protected virtual void ExportFragmentsInternal()
        {
            ITreeViewControlVm treeRecords = NavigationController.ActiveTreeControl;

            clChannel channel = null;
            NodeViewData selectedNodeData =
                treeRecords.SelectedNodeViewDatas.LastOrDefault(node => node.IsMultiSelect == true);
            if (selectedNodeData != null
                && selectedNodeData.NodeData is INodeExportChannel)
            {
                channel = ((INodeExportChannel)selectedNodeData.NodeData).Channel;
            }
            var downloadArchiveVm = InitializationFragmentExport();

            downloadArchiveVm.DeviceArchive.SetChannel(channel);
            downloadArchiveVm.DeviceArchive.SetFilterDate(FilterVm.DateBegin);

            downloadArchiveVm.LocalArchive.SetChannel(channel);
            downloadArchiveVm.LocalArchive.SetFilterDate(FilterVm.DateBegin);

            RaiseOnOpenExportFragments(downloadArchiveVm);
        }

        protected void RaiseOnOpenExportFragments(DownloadArchiveVm downloadArchiveVm)
        {
            if (OnOpenExportFragments != null)
            {
                OnOpenExportFragments(this, new OpenExportFragmentEventArgs(downloadArchiveVm, IsPlayer));
            }
        }

        /// <summary>
        /// Builds new local and device archive pages on each call, and initialises each page before
        /// wrapping it.
        /// </summary>
        private DownloadArchiveVm InitializationFragmentExport()
        {
            IDownloadArchivePageControlVm archiveLocalVm = new DownloadArchivePageControlVm(new LocalArchiveDowloadedHelper(), new DownloadArchiveFragmentsVm());
            archiveLocalVm.Initalization();

            IDownloadArchivePageControlVm archiveDeviceVm = new DownloadArchivePageControlVm(new DeviceDowloadedArhiveHelper(), new DownloadArchiveFragmentsVm());
            archiveDeviceVm.Initalization();
            return new DownloadArchiveVm(archiveLocalVm, archiveDeviceVm);
        }

        /// <summary>
        /// True only when the active tree has a selected node with data and no selected node is
        /// ServerNodeData. A selection that mixes server and record nodes therefore disables
        /// export.
        /// </summary>
        private bool CanExportNodes()
        {
            ITreeViewControlVm treeRecords = NavigationController.ActiveTreeControl;

            if (treeRecords == null)
                return false;

            if (treeRecords.SelectedNodeViewDatas != null
                && treeRecords.SelectedNodeViewDatas.Any(nodeViewData => nodeViewData.NodeData != null))
            {
                if (treeRecords.SelectedNodeViewDatas.Any(nodeViewData => nodeViewData.NodeData is ServerNodeData))
                    return false;
                return true;
            }
            return false;
        }

        public INavigationController NavigationController
        {
            get;
            set;
        }

        /// <summary>
        /// Setting a filter subscribes to its OnAutoApply, so auto-applied filter changes can start
        /// a search.
        /// </summary>
        public IFilterVm FilterVm
        {
            get
            {
                return _filterVm;
            }
            set
            {
                _filterVm = value;
                if (_filterVm != null)
                {
                    _filterVm.OnAutoApply += _filterVm_OnAutoApply;
                }
            }
        }

        /// <summary>
        /// An auto-applied filter starts a search that asks for the first top node to be played,
        /// but only when Find would be enabled.
        /// </summary>
        private void _filterVm_OnAutoApply(object sender, System.EventArgs e)
        {
            if (CanFindInternal())
            {
                FindInternal(true);
            }
        }

        /// <summary>
        /// Commands are created on first access and reused afterwards.
        /// </summary>
        public DelegateCommand FindCommand
        {
            get { return _findCommand ?? (_findCommand = new DelegateCommand(FindInternal, CanFindInternal)); }
        }

        public DelegateCommand FindCancelCommand
        {
            get
            {
                return _findCancelCommand ??
                       (_findCancelCommand = new DelegateCommand(FindCancelInternal, CanFindCancelInternal));
            }
        }

        /// <summary>
        /// Set from the worker task, so the change notification is posted to the UI thread while
        /// the field is written directly.
        /// </summary>
        public bool IsFinding
        {
            get { return _isFindInProccess; }
            set
            {
                _isFindInProccess = value;

                DispatcherHelper.CheckBeginInvokeOnUI(() => RaisePropertyChanged("IsFinding"));
            }
        }

        public DelegateCommand ExportSelectedRecordsCommand
        {
            get
            {
                return _exportEventCommand ??
                       (_exportEventCommand = new DelegateCommand(ExportEventsInternal, CanExportEventsInternal));
            }
        }

        public DelegateCommand ExportFragmentCommand
        {
            get
            {
                return _exportFragmentCommand ??
                        (_exportFragmentCommand = new DelegateCommand(ExportFragmentsInternal, CanExportFragmentsInternal));
            }
        }

        #region Events

        public event EventHandler<FindRecordStartEventArgs> OnFindRecordStart;

        public event EventHandler<FindRecordEndEventArgs> OnFindRecordEnd;

        public event EventHandler<OpenExportFragmentEventArgs> OnOpenExportFragments; 

        /// <summary>
        /// Passed in OpenExportFragmentEventArgs; the device subclass returns false.
        /// </summary>
        protected abstract bool IsPlayer { get; }

        #endregion

        /// <summary>
        /// Keys under which the search stores channels, bounds, video types and the expand flag in
        /// the dictionary given to ApplyFilterParameters.
        /// </summary>
        protected abstract string KeyChannels { get; }
        protected abstract string KeyDateTimeStart { get; }
        protected abstract string KeyDateTimeEnd { get; }
        protected abstract string KeyVideoTypes { get; }
        protected abstract string KeyForceExpandNode { get; }
    }
}
