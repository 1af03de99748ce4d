/*
 * Drives a channel-picker dialog built on a tree view control, with checkboxes and a select-all
 * panel switched on. Initialization fills the tree asynchronously and checks the channels whose
 * Guids were passed in or that later arrive in a PlayerFilterChannel event. It then records which
 * channel nodes exist and which are checked, and snapshots the tree state. Apply notifies OnApply
 * handlers and takes a new snapshot. Cancel restores the last snapshot. Events from the shared
 * EventProducer keep server nodes' active flags in sync with the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.TaskClient.Tasks.Events;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem.Data;
using GARVOLIX.ViewModels.TreeViewControl.State;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.MarshalObjects.NodePerimeter.PerimeterEventArgs;
using GARVOLIX.ViewModels.TreeViewControl;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using System.Windows;

namespace GARVOLIX.ViewModels.ChannelsDialog
{
    using NodeStateChanged = GARVOLIX.MarshalObjects.Tasks.Events.ClientServer.NodeStateChanged;
    public class ChannelsDialogVm : ViewModelBase, IChannelsDialogVm, IEventConsumer, IDisposable
    {
        /// <summary>
        /// Snapshot taken at the end of each ApplyResult; Cancel reloads it, and
        /// Initialization(true) resets it to null.
        /// </summary>
        private TreeViewMemento _treeState;
        private readonly EventSubscription _eventProducer;
        /// <summary>
        /// Set when a non-clearing Initialization starts, which blocks repeat loads until
        /// Initialization(true) clears it; PlayerFilterChannelExecute also reads it to choose
        /// between a plain refresh and a first load.
        /// </summary>
        private bool _isInitialization;
        private DelegateCommand _applyCommand;
        private DelegateCommand _cancelCommand;
        /// <summary>
        /// Guids of channels to check once the tree has loaded; null or empty means nothing is
        /// checked. A PlayerFilterChannel event replaces it.
        /// </summary>
        private List<Guid> _channels;
        private ITreeViewControlVm _treeControl;

        public ChannelsDialogVm(ITreeViewControlVm controlTreeVm, List<Guid> channels = null)
        {
            _channels = channels;
            // Registers this instance so that ConsumeEvent receives events; Dispose disposes the
            // returned subscription.
            _eventProducer = EventProducer.Instance.Subscribe(this);

            TreeControl = controlTreeVm;
            TreeControl.VisibilityCheckBoxes = Visibility.Visible;
            TreeControl.VisibilitySelectAllPanel = Visibility.Visible;

            SystemPerimeters.Instance.OnPerimeterChanged += OnPerimeterChanged;
        }

        private void OnPerimeterChanged(object sender, PerimeterChangedEventArgs e)
        {
        }

        public ITreeViewControlVm TreeControl { get { return _treeControl; } set { _treeControl = value; RaisePropertyChanged("TreeControl"); } }

        public List<NodeViewData> SelectedNodes { get { return _selectedNodes; } private set { _selectedNodes = value; } }
        private List<NodeViewData> _selectedNodes = new List<NodeViewData>();

        public int CountSelectedNodes { get; private set; }
        public List<NodeViewData> Nodes { get; private set; }
        public int CountNodes { get; private set; }

        public DelegateCommand ApplyCommand
        {
            get { return _applyCommand ?? (_applyCommand = new DelegateCommand(Apply, CanApply)); }
        }

        public DelegateCommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new DelegateCommand(Cancel)); }
        }

        #region Events
        private bool CanApply()
        {
            return true;
        }

        private void Apply()
        {
            // With no OnApply handler attached, Apply does nothing, not even a recount. Handlers
            // run before ApplyResult, so during the event SelectedNodes and the counts still hold
            // the previous apply's values.
            if (OnApply != null)
            {
                OnApply(this, EventArgs.Empty);
                ApplyResult();
            }
        }

        /// <summary>
        /// Recounts from the tree as it stands now, then saves its state last, so a later Cancel
        /// returns to exactly what these counts describe.
        /// </summary>
        private void ApplyResult()
        {
            Nodes = GetNodes(false);
            CountNodes = GetCountChannels(Nodes);
            SelectedNodes = GetNodes(true);
            CountSelectedNodes = GetCountChannels(SelectedNodes);

            _treeState = TreeControl.SaveState();
        }

        public event EventHandler OnApply;

        private void Cancel()
        {
            TreeControl.LoadState(_treeState);
        }
        #endregion

        /// <summary>
        /// With false it returns every node implementing INodeChannels. With true it returns only
        /// those that are visible and whose IsChecked is exactly true, so a false or null check
        /// state is left out. Without a tree control it returns an empty list.
        /// </summary>
        private List<NodeViewData> GetNodes(bool isFindIsChecked = false)
        {
            if (TreeControl == null)
            {
                return new List<NodeViewData>();
            }

            var findChannels = TreeControl.GetNodes<INodeChannels>();
            return
                findChannels.Where(nodeChannel => (isFindIsChecked && nodeChannel.IsVisible && nodeChannel.IsChecked == true) || (!isFindIsChecked))
                            .ToList();
        }

        /// <summary>
        /// Counts distinct clChannel objects, so a channel under several nodes counts once. For
        /// example, node A with {c1, c2} and node B with {c2, c3} gives 3. Duplicates are found
        /// with List.Contains; nodes whose NodeData is not INodeChannels are skipped.
        /// </summary>
        private int GetCountChannels(List<NodeViewData> nodes)
        {
            if (TreeControl == null)
            {
                return 0;
            }

            var channelList = new List<clChannel>();

            foreach (var nodeChannel in nodes)
            {
                var nodeChannels = nodeChannel.NodeData as INodeChannels;
                if (nodeChannels == null)
                {
                    continue;
                }

                foreach (var channel in nodeChannels.Channels)
                {
                    if (!channelList.Contains(channel))
                    {
                        channelList.Add(channel);
                    }
                }
            }

            return channelList.Count;
        }

        public event EventHandler OnChanged;
        private void RaiseOnChanged()
        {
            if (OnChanged != null)
            {
                OnChanged(this, EventArgs.Empty);
            }
        }

        private void SystemPerimeterChanged(clDevice device)
        {
            // The device node is refreshed synchronously, so the recount in ApplyResult already
            // sees the new data before OnChanged fires.
            TreeControl.RefreshSync(new DeviceNodeData(device.Server, device, device.Server.IsActive));
            ApplyResult();
            RaiseOnChanged();
        }

        #region Initialization
        /// <summary>
        /// Without clearTree it loads only once: it clears and refreshes the tree, checks the
        /// preset channels, and then recounts. With clearTree it empties the tree, the node lists,
        /// the counts and the snapshot, and resets the flag so that the next plain call loads
        /// again.
        /// </summary>
        public void Initialization(bool clearTree = false)
        {
            if ((_isInitialization && !clearTree) || TreeControl == null)
            {
                return;
            }

            _isInitialization = true;

            TreeControl.Clear();

            if (clearTree)
            {
                if (Nodes != null)
                {
                    Nodes.Clear();
                }

                SelectedNodes.Clear();

                CountNodes = 0;
                CountSelectedNodes = 0;

                _treeState = null;
                _isInitialization = false;
            }
            else
            {
                // If RefreshAsync returns null, the flag stays set but the preset checks,
                // OnInitialization and OnAutoApply never happen.
                var task = TreeControl.RefreshAsync();
                if (task == null)
                {
                    return;
                }
                // Both follow-up steps are dispatched to the UI thread, the preset checks first
                // and the recount in OnInitializationEnd after them.
                task.ContinueWith(delegate { DispatcherHelper.CheckBeginInvokeOnUI(OnInitializationStartupChannels); })
                    .ContinueWith(delegate { OnInitializationEnd(); });
            }
        }

        /// <summary>
        /// Resets select-all and the filter text, then checks each channel node whose channel Guid
        /// is in _channels. When that list is null or empty, only the reset happens.
        /// </summary>
        private void OnInitializationStartupChannels()
        {
            TreeControl.IsSelectAllChecked = false;
            TreeControl.FilterVm.FilterValue = string.Empty;
            if (_channels != null && _channels.Count > 0)
            {
                var listChannels = TreeControl.GetNodes<INodeChannel>();
                foreach (var node in listChannels)
                {
                    // Direct cast: each node returned for INodeChannel is expected to carry
                    // INodeChannel data, and any other data type would throw here.
                    var nodeChannel = (INodeChannel)node.NodeData;
                    if (_channels.Contains(nodeChannel.Channel.Guid))
                    {
                        TreeControl.SetIsChecked(node, true, true, true);
                    }
                }
            }
        }

        /// <summary>
        /// On the UI thread it recounts and snapshots first, so OnInitialization handlers see the
        /// loaded selection, then it may raise OnAutoApply.
        /// </summary>
        private void OnInitializationEnd()
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                ApplyResult();
                if (OnInitialization != null)
                {
                    OnInitialization(this, EventArgs.Empty);
                }
                RaiseOnAutoApply();
            });
        }

        private void RaiseOnAutoApply()
        {
            // Auto-apply fires only when a preset channel list exists, from the constructor or
            // from a PlayerFilterChannel event.
            if (_channels != null && _channels.Count > 0)
            {
                if (OnAutoApply != null)
                {
                    OnAutoApply(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler OnAutoApply;

        public event EventHandler OnInitialization;
        #endregion

        /// <summary>
        /// Clears select-all, then re-checks each node from the last applied selection. The early
        /// return tests CountSelectedNodes, which counts distinct channels rather than nodes.
        /// </summary>
        public void ResetSelectedNodes()
        {
            TreeControl.IsSelectAllChecked = false;

            if (CountSelectedNodes <= 0)
            {
                return;
            }

            foreach (var node in _selectedNodes)
            {
                node.IsChecked = true;
                TreeControl.CheckNode(node);
            }
        }

        #region Consume
        /// <summary>
        /// Each Consume call hands the event to its handler only when the event has that type.
        /// </summary>
        public void ConsumeEvent(MarshalObjects.Tasks.Events.EventDataBase eventData)
        {
            eventData.Consume<NodeStateChanged>(ServerNodeStateExecute);
            eventData.Consume<PlayerFilterChannel>(PlayerFilterChannelExecute);
        }

        /// <summary>
        /// Finds the event's server among the tree's server nodes by ServerId. If it is present,
        /// only its IsActive flag is updated. If it is absent and now active, its config is loaded
        /// and the tree is refreshed with a new server node. An absent server that is inactive is
        /// ignored.
        /// </summary>
        private void ServerNodeStateExecute(NodeStateChanged eventData)
        {
            var servers = TreeControl.GetNodes<INodeServer>().Select(node => ((INodeServer)node.NodeData).Server);
            var currentServer = servers.FirstOrDefault(serv => serv.ServerId == eventData.ServerId);
            if (currentServer == null)
            {
                if (eventData.IsActive)
                {
                    var server = clConfigServer.GetByServerId(eventData.ServerId);
                    var serverNodeData = new ServerNodeData(server, eventData.IsActive);
                    TreeControl.RefreshAsync(serverNodeData);
                }
            }
            else
            {
                currentServer.IsActive = eventData.IsActive;
            }
        }

        private void PlayerFilterChannelExecute(PlayerFilterChannel eventData)
        {
            // The list is replaced before the reload so that OnInitializationStartupChannels
            // checks the new channels.
            _channels = eventData.Channels;

            // Once loaded, the tree is refreshed in place and the preset-check and recount steps
            // run again; before that, Initialization performs the first load.
            if (_isInitialization)
            {
                var task = TreeControl.RefreshAsync();
                if (task == null)
                {
                    return;
                }
                task.ContinueWith(delegate { DispatcherHelper.CheckBeginInvokeOnUI(OnInitializationStartupChannels); }).ContinueWith(delegate{ OnInitializationEnd(); });
            }
            else
            {
                Initialization();
            }
        }
        #endregion

        /// <summary>
        /// Disposes the subscription obtained in the constructor.
        /// </summary>
        public void Dispose()
        {
            _eventProducer.Dispose();
        }
    }
}
