using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GARVOLIX.Controls.FilterControl;
using GARVOLIX.Controls.TabControl.Controller;
using GARVOLIX.Controls.TabControl.Holders;
using GARVOLIX.Controls.TabControl.TabCommandControls;
using GARVOLIX.Controls.TabControl.Tabs;
using GARVOLIX.Controls.TabControl.Tabs.ChildControls;
using GARVOLIX.Controls.TabControl.Tabs.TabMetadata;
using GARVOLIX.Controls.TabControl.Tabs.TabPage;
using GARVOLIX.Controls.TreeControl;
using GARVOLIX.Controls.TreeSettingsControl;
using GARVOLIX.ViewModels.DownloadArchive;
using GARVOLIX.ViewModels.TreeViewControl;

namespace GARVOLIX.Controls.Player.MainWindowControl
{
    /// <summary>
    /// The player's content: one page per tab the starter registered in the tab holder, in
    /// registration order. A tree tab gets its tree, filter, commands, tree settings and archive
    /// viewer; any other tab its one control. Each part's control is created from its type and gets
    /// the registered view model as its data context; a tree tab's TreeTabNavigationController joins
    /// its parts. Once joined, the filter is initialized (it loads the start's channels and dates,
    /// and a start with channels searches and plays the first result); an export page lists its
    /// channels.
    /// </summary>
    public class MainWindowControl : UserControl, IDisposable
    {
        private readonly System.Windows.Controls.TabControl _tabs = new System.Windows.Controls.TabControl();
        private readonly List<TreeTabNavigationController> _navigationControllers = new List<TreeTabNavigationController>();

        public MainWindowControl()
        {
            Content = _tabs;
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            foreach (var pair in TabHolder.Instance.EnumerableCollection)
            {
                _tabs.Items.Add(CreatePage(pair.Value));
            }
            if (_tabs.Items.Count > 0)
            {
                _tabs.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Selects the tab with the given number (the first one when there is no such tab) and
        /// hands its header to setHeader (the window's footer).
        /// </summary>
        public void SwitchToArchiveTab(Action<string> setHeader, int childIndexTab)
        {
            if (_tabs.Items.Count == 0)
            {
                return;
            }
            _tabs.SelectedIndex = childIndexTab >= 0 && childIndexTab < _tabs.Items.Count ? childIndexTab : 0;
            var page = (TabItem)_tabs.SelectedItem;
            if (setHeader != null)
            {
                setHeader(page.Header as string);
            }
        }

        public void Dispose()
        {
            foreach (var controller in _navigationControllers)
            {
                controller.Dispose();
            }
            _navigationControllers.Clear();
            foreach (var page in _tabs.Items.OfType<TabPage>().ToList())
            {
                page.Dispose();
            }
            _tabs.Items.Clear();
        }

        private TabPage CreatePage(ITabMetadata metadata)
        {
            var treeMetadata = metadata as ITreeTabMetadata;
            var treeViewMetadata = metadata as IBaseTabMetadata<ITreeViewControlVm>;
            if (treeMetadata != null && treeViewMetadata != null)
            {
                var treePage = new TreeTabPage(metadata.Header, metadata.Id)
                {
                    FilterControl = CreateControl<IFilterControl>(treeMetadata.FilterControl),
                    TabCommandControl = CreateControl<ITabCommandControl>(treeMetadata.TabCommandControl),
                    TreeViewControl = CreateControl<ITreeViewControl>(treeViewMetadata.TabControl),
                    TreeSettingsControl = CreateControl<ITreeSettingsControl>(treeMetadata.TreeSettingsControl)
                };
                // The archive viewer is registered as the control itself.
                if (treeMetadata.ArchiveViewerControl != null && treeMetadata.ArchiveViewerControl.ControlVm != null)
                {
                    treePage.ArchiveViewerControl = treeMetadata.ArchiveViewerControl.ControlVm;
                }
                _navigationControllers.Add(new TreeTabNavigationController(
                    treeViewMetadata.TabControl.ControlVm,
                    PartVm(treeMetadata.FilterControl),
                    PartVm(treeMetadata.TabCommandControl),
                    PartVm(treeMetadata.TreeSettingsControl),
                    PartVm(treeMetadata.ArchiveViewerControl)));
                if (treeMetadata.FilterControl != null && treeMetadata.FilterControl.ControlVm != null)
                {
                    treeMetadata.FilterControl.ControlVm.Initialization();
                }
                return treePage;
            }

            var page = new TabPage(metadata.Header, metadata.Id);
            var baseMetadata = metadata as IBaseTabMetadata<object>;
            if (baseMetadata != null && baseMetadata.TabControl != null)
            {
                var control = (FrameworkElement)Activator.CreateInstance(baseMetadata.TabControl.Control);
                control.DataContext = baseMetadata.TabControl.ControlVm;
                ((Grid)page.Content).Children.Add(control);
                var exportVm = baseMetadata.TabControl.ControlVm as IDownloadArchivePageControlVm;
                if (exportVm != null)
                {
                    exportVm.Initalization();
                }
            }
            return page;
        }

        private static TControlVm PartVm<TControlVm>(TabControlBase<TControlVm> part) where TControlVm : class
        {
            return part != null ? part.ControlVm : null;
        }

        /// <summary>
        /// Creates the part's control (null when the tab has no such part) with the part's view
        /// model as its data context.
        /// </summary>
        private static T CreateControl<T>(ITabControlBase<Type, object> part) where T : class, ITabCustomControl
        {
            if (part == null || part.Control == null)
            {
                return null;
            }
            var control = (T)Activator.CreateInstance(part.Control);
            control.DataContextControl = part.ControlVm;
            return control;
        }
    }
}
