/*
 * Keeps the outer MainScrollViewer steady while rows of the channels grid expand, collapse or are
 * reloaded, and recolors the grid's detail-button borders. Mouse-wheel input over the grid's inner
 * ScrollViewer is forwarded to MainScrollViewer. Expanding or collapsing a row stores a target
 * offset and a one-second deadline, and MainScrollViewer_ScrollChanged snaps back to that offset
 * until the deadline passes. LayoutUpdated is attached only for short windows and is removed once
 * it recolors something or its own deadline expires.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using GARVOLIX.ViewModels.Configs.ConfigDevices.IndividualConfig;
using GARVOLIX.ViewModels.Configs.ConfigDevices.IndividualConfig.Interfaces;
using GARVOLIX.Controls.Helpers;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.Controls.Configs.ConfigDevices.IndividualConfig
{
  public partial class IndividualConfigDeviceControl
  {
    private const string DetailButtonBorderName = "PART_DetailButtonBorder";
    private const double ScrollViewerFrozenTimeInterval = 1d;
    private const double ChannelsBackgroundUpdateTimeInterval = 1d;

    /// <summary>
    /// When false, the next row expansion keeps the offset set by
    /// ChannelsGridControl_ItemsSourceChanged instead of reading the current one; the expansion
    /// handler sets it back to true.
    /// </summary>
    private bool _switchVerticalOffset = true;
    private ScrollViewer _channelsScrollViewer;
    private double _scrollViewerVerticalOffset;
    private DateTime _scrollViewerFrozenTime;
    private DateTime _channelsBackgroundUpdateTime;

    public IndividualConfigDeviceControl()
    {
      InitializeComponent();

      Loaded += OnLoaded;
      Unloaded += OnUnloaded;
      ChannelsGridControl.ItemsSourceChanged += ChannelsGridControl_ItemsSourceChanged;
    }

    private void OnLoaded(object sender, System.Windows.RoutedEventArgs routedEventArgs)
    {
      // The inner ScrollViewer is looked up once and reused on later Loaded events; each Loaded
      // subscribes and each Unloaded unsubscribes, so the subscriptions stay paired.
      if (_channelsScrollViewer == null)
      {
        _channelsScrollViewer = ChannelsGridControl.GetDescendant<ScrollViewer>();
      }
      if (_channelsScrollViewer != null)
      {
        _channelsScrollViewer.PreviewMouseWheel += ChannelsScrollViewer_PreviewMouseWheel;
      }
    }

    private void OnUnloaded(object sender, System.Windows.RoutedEventArgs routedEventArgs)
    {
      if (_channelsScrollViewer != null)
      {
        _channelsScrollViewer.PreviewMouseWheel -= ChannelsScrollViewer_PreviewMouseWheel;
      }
    }

    private void ChannelsGridControl_ItemsSourceChanged(object sender, EventArgs eventArgs)
    {
      _channelsBackgroundUpdateTime = DateTime.Now.AddSeconds(ChannelsBackgroundUpdateTimeInterval);
      ChannelsGridControl.LayoutUpdated += ChannelsGridControl_LayoutUpdated;

      //Когда сброс в свернутом состоянии!!!
      var indVM = DataContext as IIndividualConfigDevicesVm;
      // Without a view model, or with no selected channel (below 0), the border watch stays
      // attached and nothing is expanded.
      if (indVM == null || indVM.SelectedChannel < 0)
      {
        return;
      }

      ChannelsGridControl.LayoutUpdated -= ChannelsGridControl_LayoutUpdated;
      // Estimated position of the selected row: channel 3 gives 20 * 3 + 150 = 210.
      _scrollViewerVerticalOffset = 20 * indVM.SelectedChannel + 150;
      _switchVerticalOffset = false;
      ChannelsGridControl.ExpandMasterRow(indVM.SelectedChannel);
    }

    private void ChannelsGridControl_LayoutUpdated(object sender, EventArgs eventArgs)
    {
      // В каждой строке меняем фон детального вида на фон строки грида
      int changedBorders = ChannelsGridControl.ForEachDescendants<Border>(border => border.Background = ChannelsGridControl.Background, border => (border.Name == DetailButtonBorderName && !BrushHelper.Equals(border.Background, ChannelsGridControl.Background)));

      // Once a border has been recolored, the forced scroll is dropped at once, without waiting
      // for the one-second freeze.
      if (changedBorders > 0)
      {
        _scrollViewerVerticalOffset = 0;
        _scrollViewerFrozenTime = default(DateTime);
        MainScrollViewer.ScrollChanged -= MainScrollViewer_ScrollChanged;
      }

      //Чтобы это не работало вечно
      if (changedBorders > 0 || _channelsBackgroundUpdateTime.Between(default(DateTime), DateTime.Now, false))
      {
        // Detaching matters because LayoutUpdated fires on every layout pass, and the descendant
        // walk would otherwise run each time.
        _channelsBackgroundUpdateTime = default(DateTime);
        ChannelsGridControl.LayoutUpdated -= ChannelsGridControl_LayoutUpdated;
      }
    }

    /// <summary>
    /// Решает проблему с прокруткой при наведении указателя на GridControl
    /// </summary>
    private void ChannelsScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
      if (!(sender is ScrollViewer) || e.Handled)
      {
        return;
      }

      // Handling the inner event stops the grid from scrolling. A new event is raised on
      // MainScrollViewer so the whole page scrolls by the same Delta, and any forced offset is
      // dropped so it does not pull the view back.
      e.Handled = true;
      _scrollViewerVerticalOffset = 0;
      // Потому что что-то там FrameworkElement и CalculateCellHitBoxes в GridControl :(
      var eventArgs =
        new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
        {
          RoutedEvent = MouseWheelEvent,
          Source = sender
        };

      MainScrollViewer.RaiseEvent(eventArgs);
    }

    /// <summary>
    /// Решает проблему с прокруткой при раскрытии детального вида
    /// </summary>
    private void MainScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs args)
    {
      // Скроллим при необходимости
      if (_scrollViewerVerticalOffset > 0)
      {
        MainScrollViewer.ScrollToVerticalOffset(_scrollViewerVerticalOffset);
      }

      // Стоп блокировка вертикального скролла после времени
      if (!_scrollViewerFrozenTime.Between(default(DateTime), DateTime.Now, false))
      {
        return;
      }

      _scrollViewerVerticalOffset = 0;
      _scrollViewerFrozenTime = default(DateTime);
      MainScrollViewer.ScrollChanged -= MainScrollViewer_ScrollChanged;
    }

    private void ChannelsGridControl_OnMasterRowExpanded(object sender, DevExpress.Xpf.Grid.RowEventArgs e)
    {
      if (_switchVerticalOffset)
      {
        // Normally the current offset is held so the page does not jump while the detail view
        // grows; the flag is reset so only one expansion uses the offset computed on reload.
        _scrollViewerVerticalOffset = MainScrollViewer.VerticalOffset;
      }

      _switchVerticalOffset = true;
      _scrollViewerFrozenTime = DateTime.Now.AddSeconds(ScrollViewerFrozenTimeInterval);
      _channelsBackgroundUpdateTime = DateTime.Now.AddSeconds(ChannelsBackgroundUpdateTimeInterval);
      MainScrollViewer.ScrollChanged += MainScrollViewer_ScrollChanged;
      ChannelsGridControl.LayoutUpdated += ChannelsGridControl_LayoutUpdated;
    }

    private void ChannelsGridControl_OnMasterRowCollapsed(object sender, DevExpress.Xpf.Grid.RowEventArgs e)
    {
      _scrollViewerVerticalOffset = MainScrollViewer.VerticalOffset;
      _scrollViewerFrozenTime = DateTime.Now.AddSeconds(ScrollViewerFrozenTimeInterval);
      MainScrollViewer.ScrollChanged += MainScrollViewer_ScrollChanged;
    }

    private void ShowWebSettingsButton_OnClick(object sender, System.Windows.RoutedEventArgs e)
    {
      var vm = DataContext as IndividualConfigDevicesVm;
      if (vm == null)
      {
        return;
      }

      // Needs the concrete IndividualConfigDevicesVm, not only the interface, to reach
      // ConfigDeviceVm; with another DataContext nothing opens.
      WindowsOpenHelper.Instance.OpenWebSettingsWindow(vm.ConfigDeviceVm.GetClonedDevice());
    }
  }
}
