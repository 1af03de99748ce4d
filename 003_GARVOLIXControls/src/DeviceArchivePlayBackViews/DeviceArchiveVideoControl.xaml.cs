/*
 * Plays back one archived device recording inside a cell of a parent Grid that holds several such
 * cells. A record reaches the cell by drag and drop from a tree, through WPF events or WinForms
 * events from the hosted player. DropNodes checks free cells and duplicate channels, sets the view
 * model's SelectedRecord, and PrepareStartPlayBack opens a server file stream starting
 * _playPosition milliseconds into it. Slider seeks reopen the stream at a new offset; reaching the
 * file end pauses and arms a three-second timer that asks the view model for the next record.
 * Expanding and restoring the cell resizes the sibling rows and columns of the parent Grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GARVOLIX.Client;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Device;
using GARVOLIX.Controls.Player.CommonControls;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.Exceptions;
using GARVOLIX.MediaSource;
using GARVOLIX.MediaSource.MediaSources;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.DeviceArchive;
using GARVOLIX.ViewModels.DownloadArchive.Fast;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;
using GARVOLIX.ViewModels.TreeViewControl.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.Module.DriversDeviceTime.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.Controls.DeviceArchivePlayBackViews
{
  /// <summary>
  /// Логика взаимодействия для DeviceArchiveVideoControl.xaml
  /// </summary>
  public partial class DeviceArchiveVideoControl : IArchiveVideoControl
  {
    /// <summary>
    /// Used twice: as the starting countdown of qualifying position changes before a pending pause
    /// is applied, and as the minimum gap between vm.FilePosition and _playPosition for a change to
    /// qualify.
    /// </summary>
    private const int SkipFramesForPause = 2;
    /// <summary>
    /// Offset in milliseconds from the record start at which the next stream opens.
    /// PrepareStartPlayBack reads it, and seeks, drops and record switches write it.
    /// </summary>
    private double _playPosition;
    /// <summary>
    /// Set when a stream is reopened while the view model is paused. Player_PositionChanged then
    /// pauses after frames start arriving.
    /// </summary>
    private bool _needSetPause;
    private int _skipFramesForPause;
    /// <summary>
    /// Track and tooltip of the position slider, found in SetupSliderStyle and used by
    /// PlayerSlider_OnMouseMove to show the time under the cursor.
    /// </summary>
    private Track _sliderTrack;
    private ToolTip _sliderToolTip;
    /// <summary>
    /// True while this cell fills the parent Grid. MinMaxWindow passes it to MaximumSize, where
    /// true restores the normal split, and then flips it.
    /// </summary>
    private bool _isMaximumSize;
    /// <summary>
    /// System.Timers.Timer raises Elapsed off the UI thread, so its handler marshals back to the
    /// dispatcher.
    /// </summary>
    private Timer _timer;
    /// <summary>
    /// Tree node that currently shows this cell's number. It is cleared before another node takes
    /// its place.
    /// </summary>
    private NodeViewData _selectedNode;
    /// <summary>
    /// Margin restored when the cell returns to the normal layout; an expanded cell gets a zero
    /// margin.
    /// </summary>
    public Thickness DefaultMargin;
    /// <summary>
    /// Holds "device:channel" of the last opened stream. A different value resets the aspect-ratio
    /// mode.
    /// </summary>
    private string _channelName = "";

    public DeviceArchiveVideoControl()
    {
      InitializeComponent();

      // Must run after InitializeComponent, because it searches the slider template for
      // PART_Track.
      SetupSliderStyle();

      MouseWheelMessageFilter.Instance.IsActive = true;

      // Stops playback and releases the player when the application's dispatcher shuts down.
      Dispatcher.ShutdownStarted += DispatcherOnShutdownStarted;

      Player.PositionChanged += Player_PositionChanged;
    }

    private void DispatcherOnShutdownStarted(object sender, EventArgs eventArgs)
    {
      Close();
    }

    private void Player_PositionChanged(object sender, RoutedEventArgs e)
    {
      var vm = (DeviceArchiveVideoControlViewModel)DataContext;
      // Milliseconds between the player's current timestamp and the record start. For example, a
      // position 12.5 s after StartTime gives 12500.
      var filePositionActual = (int)(Player.Position - vm.SelectedRecord.StartTime).TotalMilliseconds;
      vm.VisibleFilePosition = filePositionActual;

      // Only changes that qualify while a pause is pending count down. The counter starts at 2, so
      // the first qualifying change leaves 1 and returns, and the second reaches 0 and pauses.
      if (_needSetPause && Math.Abs(filePositionActual) > 0 && Math.Abs(vm.FilePosition - _playPosition) > SkipFramesForPause)
      {
        _skipFramesForPause--;
        if (_skipFramesForPause > 0)
          return;

        Player.Pause();
        _needSetPause = false;
      }
    }

    private void SetupSliderStyle()
    {
      // Applying the template first makes Template.FindName able to locate the track.
      PlayerSlider.ApplyTemplate();
      _sliderTrack = PlayerSlider.Template.FindName("PART_Track", PlayerSlider) as Track;
      _sliderToolTip = PlayerSlider.ToolTip as ToolTip;
      if (_sliderTrack == null)
        return;

      var thumb = _sliderTrack.Thumb;
      // Keeps the thumb large enough to grab; nothing is changed if the template has no
      // PART_Track.
      thumb.MinHeight = 15;
      thumb.MinWidth = 6;
    }

    #region Play Back

    private void ExecuteStartPlayBack()
    {
      var vm = DataContext as DeviceArchiveVideoControlViewModel;
      if (vm == null || vm.SelectedRecord == null)
        return;

      vm.StartPlayBackCommand.Execute(null);
    }

    private void ExecutePausePlayBack()
    {
      var vm = DataContext as DeviceArchiveVideoControlViewModel;
      if (vm == null || vm.SelectedRecord == null)
        return;

      vm.PausePlayBackCommand.Execute(null);
      // Makes WPF re-query command CanExecute right away, so buttons bound to the playback
      // commands refresh after the pause.
      CommandManager.InvalidateRequerySuggested();
    }

    /// <summary>
    /// Opens the selected record as a server file stream at _playPosition and starts playing. When
    /// the view model is paused, it arms the deferred pause so the new position still shows a
    /// frame.
    /// </summary>
    private void PrepareStartPlayBack()
    {
      var vm = DataContext as DeviceArchiveVideoControlViewModel;
      if (vm == null || vm.SelectedRecord == null)
        return;

      var record = vm.SelectedRecord;
      var channel = vm.SelectedRecord.Channel;

      // The device and vendor below come from CoupledDevice, which is loaded on demand.
      if (channel.CoupledDevice == null)
        channel.LoadProperties();

      var newChannelName = string.Format("{0}:{1}", channel.CoupledDevice.Name, channel.Name);

      if (string.Compare(_channelName, newChannelName, StringComparison.Ordinal) != 0)
      {
        // Если происходит переключение каналов, сбрасываем режим on/off включения автоматического изменения пропорций кадра
        vm.KeepOriginalAspectRatio = false;
        _channelName = newChannelName;
      }
      
      var devVendorId = channel.CoupledDevice.Vendor.Id;

      // Copies the stored aspect mode into the player before opening, so the menu choice survives
      // a reopen.
      Player.OriginalAspectRatio = vm.KeepOriginalAspectRatio;
      Player.Open(MediaSourceFactory.CreateFromServerFileStream(record, devVendorId,
                                                                       channel.Server.ServerId, TimeSpan.FromMilliseconds(_playPosition)));
      // Playback starts even in paused state; the actual pause comes later from
      // Player_PositionChanged.
      Player.Play();

      if (vm.IsPaused)
      {
        _needSetPause = true;
        _skipFramesForPause = SkipFramesForPause;
      }
    }

    private void BtnPausePlayBack_OnClick(object sender, RoutedEventArgs e)
    {
      Pause();
    }

    private void BtnResumePlayBack_OnClick(object sender, RoutedEventArgs e)
    {
      Resume();
    }

    public void Resume()
    {
      var vm = DataContext as DeviceArchiveVideoControlViewModel;
      if (vm == null || vm.SelectedRecord == null)
        return;

      // At or past the file end there is nothing left to play, so resume is ignored.
      if (vm.FilePositionActual >= vm.FileEndTime)
      {
        return;
      }
      Player.Resume();
    }

    public void Pause()
    {
      Player.Pause();
    }

    /// <summary>
    /// Stops the view model, closes the player and resets speed and aspect settings. Setting
    /// _isMaximumSize to true before MinMaxWindow always restores the normal grid layout and leaves
    /// the flag false.
    /// </summary>
    public void Close()
    {
      var vm = DataContext as DeviceArchiveVideoControlViewModel;
      if (vm == null || Player == null)
        return;

      Player.OriginalAspectRatio = false;
      vm.KeepOriginalAspectRatio = false;

      vm.StopPlayBackCommand.Execute(null);
      Player.Close();
      Player.SpeedRatio = 0;
      vm.ScaleSpeedPlay = 1;
      _isMaximumSize = true;
      MinMaxWindow();
    }
    #endregion

    private void BtnSlowPlayBack_OnClick(object sender, RoutedEventArgs e)
    {
      Player.DecreasePlaybackSpeed();
    }

    private void BtnFastPlayBack_OnClick(object sender, RoutedEventArgs e)
    {
      Player.IncreasePlaybackSpeed();
    }

    /// <summary>
    /// Seeks by reopening the stream at newValue milliseconds. While paused it backs off one
    /// second, so the deferred pause lands near the target; for example, 60000 opens at 59000.
    /// FilePositionOffset receives the same adjusted value.
    /// </summary>
    private void SetNewValue(double newValue)
    {
      var vm = DataContext as DeviceArchiveVideoControlViewModel;
      if (vm == null || vm.SelectedRecord == null || Player == null)
        return;

      if (vm.IsPaused)
        newValue -= 1000;

      _playPosition = newValue;
      PrepareStartPlayBack();

      vm.FilePositionOffset = (long)newValue;
    }

    #region Player slider's events

    private void Slider_DragCompleted(object sender, DragCompletedEventArgs e)
    {
      // The popup opened in Slider_DragStarted is hidden before the seek.
      PopupPlayerSlider.IsOpen = false;
      var vm = DataContext as DeviceArchiveVideoControlViewModel;
      if (vm == null || vm.SelectedRecord == null || Player == null)
        return;
      // The stream reopens once, when the drag ends, not on every value change during the drag.
      SetNewValue(PlayerSlider.Value);
      vm.IsDragPositionStarted = false;
    }

    private void Slider_DragStarted(object sender, DragStartedEventArgs e)
    {
      PopupPlayerSlider.IsOpen = true;
      var vm = DataContext as DeviceArchiveVideoControlViewModel;
      if (vm == null || vm.SelectedRecord == null || Player == null)
        return;

      vm.IsDragPositionStarted = true;
    }

    private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
      var vm = DataContext as DeviceArchiveVideoControlViewModel;
      if (vm == null || vm.SelectedRecord == null || Player == null)
        return;

      // Every slider change is mirrored into FilePositionActual, which Resume and the end check
      // compare to FileEndTime.
      vm.FilePositionActual = PlayerSlider.Value;

      if (vm.FilePositionActual >= vm.FileEndTime)
      {
        // At the end of the file the player pauses, and the timer switches to the next record
        // after three seconds.
        Player.Pause();
        CreateTimer();
      }
    }

    #endregion

    private IEnumerable<DeviceArchiveVideoControl> GetVideoControls()
    {
      var grid = Parent as Grid;

      // Sibling cells of the parent Grid, this one included. The result is empty when the parent
      // is not a Grid.
      return grid != null ? grid.Children.OfType<DeviceArchiveVideoControl>() : new DeviceArchiveVideoControl[0];
    }

    private IEnumerable<DeviceArchiveVideoControlViewModel> GetVideoViewModels()
    {
      return GetVideoControls().Select(control => (DeviceArchiveVideoControlViewModel)control.DataContext);
    }

    /// <summary>
    /// создание таймера
    /// </summary>
    private void CreateTimer()
    {
      // Disposing any earlier timer first leaves at most one pending switch to the next record.
      DisposeTimer();
      _timer = new Timer(3000);
      _timer.Elapsed += TimerOnElapsed;
      _timer.Start();
    }

    /// <summary>
    /// Dispose таймера
    /// </summary>
    private void DisposeTimer()
    {
      if (_timer != null)
      {
        _timer.Elapsed -= TimerOnElapsed;
        _timer.Stop();
        _timer.Dispose();
        _timer = null;
      }
    }

    /// <summary>
    /// Событие таймера
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="elapsedEventArgs"></param>
    private void TimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
    {
      // The timer fires once: it is disposed before the work is queued.
      DisposeTimer();

      DispatcherHelper.CheckBeginInvokeOnUI(() =>
      {
        var vm = DataContext as DeviceArchiveVideoControlViewModel;
        if (vm == null || vm.SelectedRecord == null || Player == null)
          return;

        // The view model picks the record after the current node. Null means there is none, so
        // playback is paused instead.
        var node = vm.StartNextRecord(_selectedNode); // пытаемся запустить следующую дату
        if (node == null)
        {
          ExecutePausePlayBack();
          return;
        }

        // The cell-number marker moves from the old node to the new one.
        ClearSelectedNodeText();
        _selectedNode = node;
        UpdateSelectedNodeText();

        // A new record always starts from its beginning.
        _playPosition = 0;
        PrepareStartPlayBack();
      }, false);
    }
    
    /// <summary>
    /// Отображение номера запущенной записи в дереве (архив)
    /// </summary>
    private void UpdateSelectedNodeText()
    {
      if (_selectedNode == null)
        return;

      var vm = DataContext as DeviceArchiveVideoControlViewModel; 
      if (vm != null)
      {
        // Shows this cell's number on the tree node, using the given resource key for the text.
        _selectedNode.ShowNodeText(vm.NumberControl.ToString(), "DevicePlayerModule.PlayingRecord");
      }
    }


    /// <summary>
    /// Удалить отображение номера записи в дереве
    /// </summary>
    private void ClearSelectedNodeText()
    {
      if (_selectedNode == null) return;

      _selectedNode.HideNodeText();
    }

    /// <summary>
    /// Получить архивную запись, перетаскиваемую мышью из дерева
    /// </summary>
    /// <param name="nodeDataObject"></param>
    /// <returns></returns>
    private List<NodeViewData> GetNodesFromNodeDataObject(NodeDataContainer nodeDataObject)
    {
      if (nodeDataObject != null)
      {
        // Returns null unless the container's Data is a List<NodeViewData>.
        var result = nodeDataObject.Data as List<NodeViewData>;
        if (result != null)
        {
          return result;
        }
      }
      return null;
    }

    #region drag and drop events(в обертку только WPF события, WinForms добавляют поток и при проигрывании, Stream.Beginf в MPSE)

    /// <summary>
    /// Событие при перетаскивании на WPF элемент
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void VideoControl_OnDragEnterOrOver(object sender, DragEventArgs e)
    {
      // Data is requested under the List<NodeViewData> format but arrives as a NodeDataContainer
      // whose Data holds the list.
      var nodeDataObject = e.Data.GetData(typeof(List<NodeViewData>)) as NodeDataContainer;

      var nodes = GetNodesFromNodeDataObject(nodeDataObject);

      // The drop is refused by reporting no effect; Handled stops parent elements from overriding
      // it.
      e.Effects = CanDrop(nodes) ? DragDropEffects.Move | DragDropEffects.Copy : DragDropEffects.None;
      e.Handled = true;
    }

    /// <summary>
    /// Событие при перетаскивании на WindowsForms элемент
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Player_OnCustomDragEnterEvent(object sender, System.Windows.Forms.DragEventArgs e)
    {
      // Same check as the WPF handler, for drags over the WinForms surface hosted by the player.
      var nodeDataObject = e.Data.GetData(typeof(List<NodeViewData>)) as NodeDataContainer;

      var nodes = GetNodesFromNodeDataObject(nodeDataObject);

      e.Effect = CanDrop(nodes) ? System.Windows.Forms.DragDropEffects.Move | System.Windows.Forms.DragDropEffects.Copy : System.Windows.Forms.DragDropEffects.None;
    }

    /// <summary>
    /// Событие при отпускании кнопки мыши перетаскивания на WPF элемент
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void VideoControl_OnDrop(object sender, DragEventArgs e)
    {
      // The drop itself is handled here, so the source is told nothing was moved.
      e.Effects = DragDropEffects.None;
      e.Handled = true;

      var vm = (IDeviceArchiveVideoControlViewModel)DataContext;

      var nodeDataObject = e.Data.GetData(typeof(List<NodeViewData>)) as NodeDataContainer;

      var nodes = GetNodesFromNodeDataObject(nodeDataObject);

      DropNodes(nodes, vm.NumberControl);
    }

    /// <summary>
    /// Событие при отпускании кнопки мыши перетаскивания на WindowsForms элемент
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Player_OnCustomDragDropEvent(object sender, System.Windows.Forms.DragEventArgs e)
    {
      var vm = (IDeviceArchiveVideoControlViewModel)DataContext;

      var nodeDataObject = e.Data.GetData(typeof(List<NodeViewData>)) as NodeDataContainer;

      var nodes = GetNodesFromNodeDataObject(nodeDataObject);

      DropNodes(nodes, vm.NumberControl);
    }

    /// <summary>
    /// Проверка перетаскиваемых данных
    /// </summary>
    /// <param name="nodes"></param>
    /// <returns></returns>
    private bool CanDrop(List<NodeViewData> nodes)
    {
      // Only a single dragged node is validated. It must be a time record whose channel the view
      // model accepts and that no other cell is playing. A null list or several nodes pass as
      // droppable.
      var vm = (IDeviceArchiveVideoControlViewModel)DataContext;

      if (nodes != null && nodes.Count == 1)
      {
        var recTimeNode = nodes[0].NodeData as TimeNodeData;

        if (recTimeNode == null || !vm.CanAddChannel(recTimeNode.Data.Channel.Guid) || CheckPlayingChannels(recTimeNode, vm.NumberControl))
          return false;

        return true;
      }

      return true;
    }

    #endregion

    #region Control visual logic

    private void btnRestoreWindow_Click(object sender, RoutedEventArgs e)
    {
      MinMaxWindow();
    }

    /// <summary>
    /// Минимизиция окна, если оно максимизированоесли окно выбрано
    /// </summary>
    public void CollapseIfExpanded()

    {
      // Collapses only an expanded cell; a cell in the normal layout stays as it is.
      if (_isMaximumSize)
        MinMaxWindow();
    }

    private void MinMaxWindow()
    {
      MaximumSize(_isMaximumSize);
      _isMaximumSize = !_isMaximumSize;
      SetImageRestoreWindow();
    }

    private void SetImageRestoreWindow()
    {
      // The button icon reflects the new _isMaximumSize, which MinMaxWindow has already flipped.
      var image = (Image)btnRestoreWindow.Template.FindName("part_Image", btnRestoreWindow);
      if (image != null)
      {
        var uri = !_isMaximumSize ? new Uri(@"pack://application:,,,/GARVOLIX.Controls;component/Resources/RollCell.png") : new Uri(@"pack://application:,,,/GARVOLIX.Controls;component/Resources/RollCell2.png");
        image.Source = new System.Windows.Media.Imaging.BitmapImage(uri);
      }
    }

    /// <summary>
    /// Lays out a parent Grid with two rows and two columns of cells. true gives every other row
    /// and column 1*, restoring the split; false gives them 0*, so this cell fills the grid. The
    /// last row becomes Auto when restoring and 0* when expanding. For example, a cell at row 1,
    /// column 0 expanded sets row 0 and column 1 to 0*.
    /// </summary>
    private void MaximumSize(bool isMaximum)
    {
      var column = Grid.GetColumn(this);
      var row = Grid.GetRow(this);

      for (var i = 0; i < 2; i++)
      {
        if (i != row)
          (((Grid)Parent)).RowDefinitions[i].Height = isMaximum
                                                        ? new GridLength(1, GridUnitType.Star)
                                                        : new GridLength(0, GridUnitType.Star);
      }
      for (var i = 0; i < 2; i++)
      {
        if (i != column)
          (((Grid)Parent)).ColumnDefinitions[i].Width = isMaximum
                                                         ? new GridLength(1, GridUnitType.Star)
                                                         : new GridLength(0, GridUnitType.Star);
      }
      ((Grid)Parent).RowDefinitions.Last().Height = isMaximum
                                                     ? new GridLength(1, GridUnitType.Auto)
                                                     : new GridLength(0, GridUnitType.Star);

      Margin = isMaximum ? DefaultMargin : new Thickness(0);
    }

    #endregion

    /// <summary> Перетаскивание выбранного узла схемы и контроллеров на плеер
    /// </summary> 
    /// <param name="nodes">Перетаскиваемые узлы</param>
    /// <param name="cellNumber">Плеер куда перетаскиваем</param>
    /// <param name="setLayoutTo1X">Переключать ли на раскладку 1x</param>
    public void DropNodes(IEnumerable<NodeViewData> nodes, int cellNumber = -1, bool setLayoutTo1X = false)
    {
      // Anything other than a List<NodeViewData> is ignored.
      if (nodes == null)
        return;

      var recNodes = nodes as List<NodeViewData>;
      if (recNodes == null)
        return;
      
      var vm = DataContext as IDeviceArchiveVideoControlViewModel;
      if (vm == null)
        throw new ArgumentNullException("viewModel DeviceArchiveVideoControlViewModel");

      // Проверка доступности места для перетаскивания
      var recTimeNode = recNodes[0].NodeData as TimeNodeData;
      // Rejected only when no cell anywhere is empty and the view model also refuses the channel.
      // The user is warned and the exception aborts the drop.
      if (recTimeNode != null && ((!CheckAnyFreeCell() && !vm.CanAddChannel(recTimeNode.Data.Channel.Guid))))
      {
        MessageBoxTask.RunTask(GARVOLIX.ViewModels.Resources.SurveillanceViewModel_ClearCellForAdd, GARVOLIX.ViewModels.Resources.MessageBox_CaptionWarning);
        throw new BusinessLogicException(GARVOLIX.ViewModels.Resources.SurveillanceViewModel_ClearCellForAdd);
      }
      // Проверка плеера на ярко горящую кнопку проигрывании, если да то остановка воспроизведения и перезапуск
      if (CheckPlayingChannels(recTimeNode, cellNumber))
      {
        // Reached when the node is not a time record or its channel already plays in another cell.
        // The current playback is left unchanged.
        return;
      }
      
      ClearSelectedNodeText();
      _selectedNode = recNodes[0];
      UpdateSelectedNodeText();

      // The current playback stops before SelectedRecord changes.
      vm.StopPlayBackCommand.Execute(null);

      if (recTimeNode != null)
      {
        vm.SelectedRecord = recTimeNode.Data;
      }

      _playPosition = 0;

      // The stream is opened first, then the view model's start command runs for the new record.
      PrepareStartPlayBack();
      ExecuteStartPlayBack();
    }

    /// <summary>
    /// определения наличия свободного плеера
    /// </summary>
    /// <returns>true - свободный плеер есть</returns>
    private bool CheckAnyFreeCell()
    {
      // True if any cell in the parent Grid, this one included, has no record.
      var videoControls = GetVideoViewModels();
      return videoControls.Any(vm => vm.SelectedRecord == null);
    }

    /// <summary>
    /// Проверка плеера на ярко горящую кнопку проигрывании
    /// </summary>
    /// <param name="nodeData">Проверяем отчет</param>
    /// <param name="cellNumber">Состояние кнопка каждого плеера кроме cellNumber</param>
    /// <returns>true - остановка воспроизведения и перезапуск</returns>
    private bool CheckPlayingChannels(TimeNodeData nodeData, int cellNumber)
    {
      // A missing time record counts as "playing", so callers reject it.
      if (nodeData == null)
        return true;

      int cN = cellNumber; 
      // Only other cells count: a record on the same channel in cell cN is ignored. The default -1
      // matches no cell, so every cell counts.
      var result = GetVideoViewModels()
        .Where(vm =>
               vm.SelectedRecord != null &&
               Equals(vm.SelectedRecord.Channel, nodeData.Data.Channel)).Where(vm => vm.NumberControl != cN)
        .Any();
      return result;
    }

    private void SnapShootButton_OnClick(object sender, RoutedEventArgs e)
    {
      // Without a snapshot folder nothing is saved.
      if (string.IsNullOrEmpty(ClientParameters.SnapShotFolder)) // Не задана папка для сохранения снимков
        return;

      // Сохраняем снимок
      var vm = DataContext as DeviceArchiveVideoControlViewModel;
      if (vm != null && vm.SelectedRecord != null)
      {
        var channelName = DeviceChannelNameHelper.GetChannelName(vm.SelectedRecord.Channel);
        // Folder, interval and count come from client settings; the channel name labels the
        // snapshot.
        Player.SaveSnapshot(ClientParameters.SnapShotFolder, channelName, ClientParameters.SnapShotSecInterval, ClientParameters.SnapShotCount);
      }
    }

    private void MenuItem_OnOriginalAspectRatioClick(object sender, RoutedEventArgs e)
    {
      var vm = DataContext as DeviceArchiveVideoControlViewModel;
      if (vm == null || vm.SelectedRecord == null || Player == null)
        return;

      // Both the player and the view model are set, so PrepareStartPlayBack reapplies this mode
      // when it reopens the stream.
      Player.OriginalAspectRatio = true;
      vm.KeepOriginalAspectRatio = true;
    }

    private void MenuItem_OnStretchAspectRatioClick(object sender, RoutedEventArgs e)
    {
      var vm = DataContext as DeviceArchiveVideoControlViewModel;
      if (vm == null || vm.SelectedRecord == null || Player == null)
        return;

      Player.OriginalAspectRatio = false;
      vm.KeepOriginalAspectRatio = false;
    }

    private void BtnCloseSurveillanceCell_OnClick(object sender, RoutedEventArgs e)
    {
      // Выделенный для видеозаписи элемент дерева

      ClearSelectedNodeText();
      // Close leaves _isMaximumSize false, so CollapseIfExpanded has an effect only when Close
      // returned early.
      Close();
      CollapseIfExpanded();
    }

    private void Player_OnMouseDown(object sender, MouseButtonEventArgs e)
    {
      if (e.ChangedButton == MouseButton.Right)
      {
        // The menu is bound to the player itself before it opens.
        Player.ContextMenu.DataContext = Player;
        Player.ContextMenu.IsOpen = true;
      }
    }

    private void ContextMenu_FastExportOnClick(object sender, RoutedEventArgs e)
    {
      var vm = DataContext as DeviceArchiveVideoControlViewModel;
      if (vm == null || vm.SelectedRecord == null)
        return;

      var channelArchive = vm.SelectedRecord.Channel;
      if (channelArchive.CoupledDevice == null)
      {
        channelArchive.LoadProperties();
      }
      // Запуск страницы быстрой выгрузки видео
      IoCControls.Instance.Get<IDownloadFastManager>().Run(false, channelArchive, vm.SelectedRecord.StartTime + TimeSpan.FromMilliseconds(vm.FilePosition), Window.GetWindow(this));
    }

    private void PlayerSlider_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      var vm = DataContext as DeviceArchiveVideoControlViewModel;
      if (vm == null || vm.SelectedRecord == null || Player == null)
        return;
      // A click on the slider also seeks.
      SetNewValue(PlayerSlider.Value);
    }

    private void PlayerSlider_OnMouseMove(object sender, MouseEventArgs e)
    {
      var vm = DataContext as DeviceArchiveVideoControlViewModel;
      if (vm != null)
      {
        var p = e.GetPosition(_sliderTrack);
        var value = _sliderTrack.ValueFromPoint(p);
        // Converts the slider value under the cursor into a clock time by adding FileStartTime.
        // For example, a value of 65000 with FileStartTime 3600000 shows "1:01:05".
        _sliderToolTip.Content = TimeSpan.FromMilliseconds(value + vm.FileStartTime).ToString(@"h\:mm\:ss");
      }
    }

    private void Player_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      // A double-click on the video toggles between the expanded and the normal layout.
      MinMaxWindow();
    }

    public void Expand()
    {
      // Expands whatever the current state, unlike MinMaxWindow, which toggles.
      MaximumSize(false);
      _isMaximumSize = true;
      SetImageRestoreWindow();
    }

    /// <summary>
    /// Does nothing in this control.
    /// </summary>
    public void SetOriginDate(DateTime date)
    {
    }

    /// <summary>
    /// Does nothing in this control.
    /// </summary>
    public void CloseAll()
    {
    }
  }
}
