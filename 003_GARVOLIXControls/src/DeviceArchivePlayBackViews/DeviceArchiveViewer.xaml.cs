/*
 * Hosts the archive playback video panel. When the data context becomes a playback view model, it
 * gives each video control in the panel a new numbered control view model and caches the controls
 * in panel order. Dropped or linked nodes are resolved on a background task to a record node. A
 * target cell is then picked by channel index or by the first idle control, and the drop, collapse
 * and expand calls are sent back to the UI thread. The toolbar handlers pause, resume or close
 * every cached control.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Editors.Helpers;
using GARVOLIX.Client;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.DeviceArchive;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;
using GARVOLIX.ViewModels.TreeViewControl.Module.DriversDeviceTime.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.Controls.DeviceArchivePlayBackViews
{
    public partial class DeviceArchiveViewer : IArchiveVideoControl
    {
        /// <summary>
        /// Holds the playback view model taken from the data context. It is null when the context
        /// is of another type, and then panel setup and drops return early.
        /// </summary>
        private DeviceArchivePlayBackViewModel _vm;

        public DeviceArchiveViewer()
        {
            InitializeComponent();
            // Panel setup runs here rather than in the constructor because the view model only
            // arrives through the data context.
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            _vm = args.NewValue as DeviceArchivePlayBackViewModel;
            InitVideoPanel();
        }

        private void InitVideoPanel()
        {
            if (_vm == null)
                return;

            // Numbering starts at 1 so that NumberControl - 1 indexes _videoControls. For example,
            // the third video control found gets number 3 and sits at index 2.
            int count = 1;
            // Clearing stops a repeated data context change from adding duplicate view models to
            // the list.
            _vm.VideoControls.Clear();
            List<DeviceArchiveVideoControl> controls = new List<DeviceArchiveVideoControl>(4);
            
            foreach (var child in VideoPanel.Children)
            {
                var valueControl = child as DeviceArchiveVideoControl;
                if (valueControl != null)
                {
                    var vm = new DeviceArchiveVideoControlViewModel(_vm, count++);
                    valueControl.DataContext = vm;
                    _vm.AddVideoControl(vm);
                    controls.Add(valueControl);
                    valueControl.DefaultMargin = valueControl.Margin;
                }
            }
            // The cached list is replaced as a whole, and its order matches the numbers given
            // above.
            _videoControls = controls.AsReadOnly();
        }

        public void DropNodes(IEnumerable<NodeViewData> nodes, int cellNumber = -1, bool setLayoutTo1X = false)
        {
            if (_vm == null || nodes == null)
                return;

            // Only List instances go on, because the task below indexes nodelist[0]; other
            // enumerables are ignored.
            var nodelist = nodes as List<NodeViewData>;

            if (nodelist == null)
                return;

            // All cells are closed before the task starts, so the single expanded cell opens from
            // an empty layout.
            if(setLayoutTo1X)
                CloseAll();

            // Node lookup runs off the UI thread, and each call that touches a control is sent
            // back through CheckInvokeOnUI.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    TimeNodeData selectedNode = null;
                    var openNodes = nodes;

                    if (nodelist[0].NodeData is ChannelNodeData)
                    {
                        //если лезут по HyperLinkButton 
                        //то открываем плеер с первой записью
                        if (nodelist[0].Nodes.Count > 0)
                        {
                            var node = nodelist[0].Nodes.First();
                            selectedNode = node.NodeData as TimeNodeData;
                            if (selectedNode != null)
                            {
                                openNodes = new List<NodeViewData>() { node };
                            }
                        }
                    }
                    else
                    {
                        //если лезим перетаскиванием записи в контрол
                        selectedNode = nodelist[0].NodeData as TimeNodeData;
                    }

                    // Nothing opens when neither branch produced a record node.
                    if (selectedNode == null)
                        return;

                    // A null index is treated as 0, which sends the drop to the fallback choice
                    // below. A nonzero value is used directly as the 1-based cell number.
                    var dropControlNumber = _vm.ChannelIndex(((clObject)selectedNode.Data.Channel).Guid) ?? 0;
                    if (dropControlNumber == 0)
                    {
                        // Picks the first control whose playback has not started, and falls back
                        // to cell 1 when all are busy. For example, if cells 1 and 2 are playing
                        // and 3 is idle, cell 3 is chosen.
                        var emptyControl = _vm.VideoControls.FirstOrDefault(vm => vm.IsPlaybackStarted == false);

                        // Every control is collapsed before the new cell is chosen.
                        _videoControls.ForEach(v => DispatcherHelper.CheckInvokeOnUI(() => v.CollapseIfExpanded(), false));

                        dropControlNumber = emptyControl != null
                                                ? emptyControl.NumberControl
                                                : 1;
                    }

                    // Turns the 1-based cell number into a list index.
                    DispatcherHelper.CheckInvokeOnUI(() => _videoControls[dropControlNumber - 1].DropNodes(openNodes, dropControlNumber, false), false);

                    // Expand is queued after the drop, so it acts on the cell that just received
                    // the nodes.
                    if(setLayoutTo1X)
                        DispatcherHelper.CheckInvokeOnUI(() => _videoControls[dropControlNumber - 1].Expand(), false);
                } 
            );
        }

        public void SetOriginDate(DateTime date)
        {
        }

        #region Controls

        /// <summary>
        /// пауза всех контролов
        /// </summary>
        private void Pause_OnClick(object sender, RoutedEventArgs e)
        {
            _videoControls.ForEach(control => control.Pause());
        }

        private void Resume_OnClick(object sender, RoutedEventArgs e)
        {
            _videoControls.ForEach(
                control =>
                    {
                        // Before resuming, each control gets a zero speed ratio and a scale of 1
                        // on its view model.
                        control.Player.SpeedRatio = 0;
                        var vm = control.DataContext as DeviceArchiveVideoControlViewModel;
                        if (vm != null)
                        {
                            vm.ScaleSpeedPlay = 1;
                        }
                        control.Resume();
                    });
        }

        private ReadOnlyCollection<DeviceArchiveVideoControl> _videoControls;


        /// <summary>
        /// закрываем все контролы и устанавливаем настройки в дефолт
        /// </summary>
        public void CloseAll()
        {
             // Each control is collapsed and then closed on the UI thread, so CloseAll can be
             // called from the background task or from a button handler.
             _videoControls.ForEach(control =>
                {
                    DispatcherHelper.CheckInvokeOnUI(() => { 
                        control.CollapseIfExpanded();
                        control.Close();
                     }, false);
                });
        }

        #endregion
    }
}
