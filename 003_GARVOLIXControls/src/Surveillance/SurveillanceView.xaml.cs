/*
 * Hosts the online surveillance screen: a WinForms panel built from the data context, sitting in a
 * dockable WPF layout next to a device tree panel and tab. The visibility of the panel and the tab
 * follows two bool dependency properties. Each data context change replaces the hosted WinForms
 * child. The first Loaded event hooks the containing window's Closed event so the host is torn
 * down with that window. Dock hints and buttons limit the device tree panel to left or right
 * docking in the main layout group.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;
using GARVOLIX.ViewModels.Surveillance.Online;

namespace GARVOLIX.Controls.Surveillance
{
    public partial class SurveillanceView : UserControl, ISurveillanceView
    {
        /// <summary>
        /// Holds the window found on first load so that the Closed handler can be detached; it is
        /// cleared once Closed fires.
        /// </summary>
        private Window _containerWindow;

        /// <summary>
        /// Defaults to false. WPF does not call the changed callback for a default value, so the
        /// constructor collapses the panel itself to match.
        /// </summary>
        public static readonly DependencyProperty IsDeviceTreeVisibleProperty
            = DependencyProperty.Register("IsDeviceTreeVisible", typeof(bool), typeof(SurveillanceView),
                new PropertyMetadata(false, IsDeviceTreeVisiblePropertyChangedCallback));

        public SurveillanceView()
        {
            InitializeComponent();

            DeviceTreePanel.Visibility = Visibility.Collapsed;
            DataContextChanged += SurveillanceView_DataContextChanged;
            Loaded += SurveillanceView_Loaded;
        }

        private void SurveillanceView_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again whenever the control re-enters a visual tree. Unsubscribing
            // here means the Closed handler is attached at most once.
            Loaded -= SurveillanceView_Loaded;

            _containerWindow = Window.GetWindow(this);
            // GetWindow returns null when the control is not inside a window, and in that case no
            // teardown is hooked.
            if (_containerWindow != null)
            {
                _containerWindow.Closed += containerWindow_Closed;
            }
        }

        private void containerWindow_Closed(object sender, EventArgs e)
        {
            _containerWindow.Closed -= containerWindow_Closed;
            _containerWindow = null;

            // The child is detached before the host is disposed.
            FormsHost.Child = null;
            FormsHost.Dispose();
        }

        public ISurveillanceOnlineVm Controller
        {
            // Null when there is no data context or it does not implement ISurveillanceOnlineVm.
            get { return DataContext as ISurveillanceOnlineVm; }
        }

        /// <summary>
        /// Показывать дерево объектов в левом закрепляемом блоке.
        /// </summary>
        public bool IsDeviceTreeVisible
        {
            get { return (bool)GetValue(IsDeviceTreeVisibleProperty); }
            set { SetValue(IsDeviceTreeVisibleProperty, value); }
        }

        /// <summary>
        /// Функция, обрабатывающая событие изменения свойства IsDeviceTreeVisible.
        /// Переназначает видимость блока дерева объектов, в зависимости от нового
        /// значения свойства IsDeviceTreeVisible.
        /// </summary>
        /// <param name="dependencyObject">dependencyObject.</param>
        /// <param name="eventArgs">Объект событий.</param>
        private static void IsDeviceTreeVisiblePropertyChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs eventArgs)
        {
            var view = dependencyObject as SurveillanceView;
            if (view == null)
            {
                return;
            }

            view.DeviceTreePanel.Visibility = (bool)eventArgs.NewValue ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Вкладка расположения камер.
        /// </summary>
        public static readonly DependencyProperty IsDeviceTreeTabVisibleProperty
            = DependencyProperty.Register("IsDeviceTreeTabVisible", typeof(bool), typeof(SurveillanceView),
                new PropertyMetadata(true, IsDeviceTreeTabVisiblePropertyChangedCallback));

        /// <summary>
        /// Показывать/скруывать вкладку расположения камер.
        /// </summary>
        public bool IsDeviceTreeTabVisible
        {
            get { return (bool)GetValue(IsDeviceTreeTabVisibleProperty); }
            set { SetValue(IsDeviceTreeTabVisibleProperty, value); }
        }

        /// <summary>
        /// Функция, обрабатывающая событие изменения свойства IsDeviceTreeTabVisible.
        /// Переназначает видимость вкладки расположения камер, в зависимости от  нового
        /// значения свойства IsDeviceTreeTabVisible.
        /// </summary>
        /// <param name="dependencyObject">dependencyObject.</param>
        /// <param name="eventArgs">Объект событий.</param>
        private static void IsDeviceTreeTabVisiblePropertyChangedCallback(DependencyObject dependencyObject,
                DependencyPropertyChangedEventArgs eventArgs)
        {
            var view = dependencyObject as SurveillanceView;
            if (view == null)
            {
                return;
            }

            // Runs on every change, for true and for false, so the PTZ tab ends up selected even
            // when the device tree tab is shown again. The default of true raises no callback, so
            // nothing is selected here at startup.
            view.DeviceTreeTab.Visibility = (bool)eventArgs.NewValue ? Visibility.Visible : Visibility.Collapsed;
            view.PtzTab.IsSelected = true;
        }

        private void SurveillanceView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A new panel is built for each non-null context, so switching from view model A to B
            // replaces A's panel. A null context leaves the host empty.
            FormsHost.Child = e.NewValue != null ? SurveillancePanelViewFactory.Create(e.NewValue) : null;
        }

        private void LayoutManager_OnShowingDockHints(object sender, ShowingDockHintsEventArgs e)
        {
            // Only the left and right guides remain, matching the two docking buttons below.
            e.Hide(DockGuide.Center);
            e.Hide(DockGuide.Bottom);
            e.Hide(DockGuide.Top);
        }

        private void DockLeft_OnClick(object sender, RoutedEventArgs e)
        {
            // Docks the device tree panel on the left side of MainLayoutGroup; the handler below
            // differs only in DockType.
            LayoutManager.DockController.Dock(DeviceTreePanel, MainLayoutGroup, DevExpress.Xpf.Layout.Core.DockType.Left);
        }

        private void DockRight_OnClick(object sender, RoutedEventArgs e)
        {
            LayoutManager.DockController.Dock(DeviceTreePanel, MainLayoutGroup, DevExpress.Xpf.Layout.Core.DockType.Right);
        }
    }
}
