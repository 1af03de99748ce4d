using System;
using GARVOLIX.ViewModels.FilterControl;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;
using GARVOLIX.ViewModels.TreeSettingsControl;
using GARVOLIX.ViewModels.TreeViewControl;

namespace GARVOLIX.Controls.TabControl.Tabs.ChildControls
{
    /// <summary>
    /// The tree of a tree tab: tree control type and its tree view model.
    /// </summary>
    public class TabTreeViewControlVm : TabControlBase<ITreeViewControlVm>
    {
        public TabTreeViewControlVm(Type control, ITreeViewControlVm controlVm) : base(control, controlVm)
        {
        }
    }

    /// <summary>
    /// The filter panel of a tree tab.
    /// </summary>
    public class TabFilterControl : TabControlBase<IFilterVm>
    {
        public TabFilterControl(Type control, IFilterVm controlVm) : base(control, controlVm)
        {
        }
    }

    /// <summary>
    /// The archive viewer beside the tree: here the second part is the viewer control itself.
    /// </summary>
    public class TabArchiveViewerControl : TabControlBase<IArchiveVideoControl>
    {
        public TabArchiveViewerControl(Type control, IArchiveVideoControl controlVm) : base(control, controlVm)
        {
        }
    }

    /// <summary>
    /// The tree settings panel of a tree tab.
    /// </summary>
    public class TabTreeSettingsControl : TabControlBase<ITreeSettingsControlVm>
    {
        public TabTreeSettingsControl(Type control, ITreeSettingsControlVm controlVm) : base(control, controlVm)
        {
        }
    }
}
