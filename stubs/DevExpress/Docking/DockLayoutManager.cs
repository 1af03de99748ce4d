// Stand-in for the DevExpress docking controls SurveillanceView (part 003) lays itself out with:
// DockLayoutManager (with its DockController and the ShowingDockHints event), LayoutGroup and
// LayoutPanel from DevExpress.Xpf.Docking, ShowingDockHintsEventArgs and DockGuide from
// DevExpress.Xpf.Docking.Base, and DockType from DevExpress.Xpf.Layout.Core. Plain WPF: the
// manager shows one LayoutGroup, a grid of panels side by side, and DockController.Dock moves a
// panel to the left or right end of a group.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Layout.Core;

namespace DevExpress.Xpf.Layout.Core
{
    /// <summary>
    /// The side of a target an item is docked to.
    /// </summary>
    public enum DockType
    {
        Left,
        Right
    }
}

namespace DevExpress.Xpf.Docking.Base
{
    /// <summary>
    /// The docking hints shown while an item is dragged over the layout.
    /// </summary>
    public enum DockGuide
    {
        Left,
        Right,
        Top,
        Bottom,
        Center
    }

    public delegate void ShowingDockHintsEventHandler(object sender, ShowingDockHintsEventArgs e);

    /// <summary>
    /// Docking hints are about to be shown; handlers hide the ones that must not be offered.
    /// </summary>
    public class ShowingDockHintsEventArgs : EventArgs
    {
        private readonly HashSet<DockGuide> _hidden = new HashSet<DockGuide>();

        public void Hide(DockGuide guide)
        {
            _hidden.Add(guide);
        }

        /// <summary>
        /// Whether a handler hid the hint.
        /// </summary>
        public bool IsHidden(DockGuide guide)
        {
            return _hidden.Contains(guide);
        }
    }
}

namespace DevExpress.Xpf.Docking
{
    /// <summary>
    /// Hosts the layout: its content is the root LayoutGroup.
    /// </summary>
    public class DockLayoutManager : ContentControl
    {
        public DockLayoutManager()
        {
            DockController = new DockController();
        }

        /// <summary>
        /// Moves panels between and within groups.
        /// </summary>
        public DockController DockController { get; private set; }

        /// <summary>
        /// Raised before docking hints are shown, so handlers can hide some of them.
        /// </summary>
        public event ShowingDockHintsEventHandler ShowingDockHints;
    }

    /// <summary>
    /// A group of panels side by side, left to right in the order of its children, sharing the
    /// width equally.
    /// </summary>
    public class LayoutGroup : System.Windows.Controls.Grid
    {
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            ColumnDefinitions.Clear();
            for (int i = 0; i < Children.Count; i++)
            {
                ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                SetColumn(Children[i], i);
            }
        }
    }

    /// <summary>
    /// A panel of the layout that holds one piece of content.
    /// </summary>
    public class LayoutPanel : ContentControl
    {
    }

    /// <summary>
    /// Docks panels into groups.
    /// </summary>
    public class DockController
    {
        /// <summary>
        /// Moves the panel into the target group, as its first (left) or last (right) panel.
        /// </summary>
        public void Dock(LayoutPanel item, LayoutGroup target, DockType type)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            if (target == null)
                throw new ArgumentNullException("target");

            var parent = item.Parent as Panel;
            if (parent != null)
                parent.Children.Remove(item);

            if (type == DockType.Left)
                target.Children.Insert(0, item);
            else
                target.Children.Add(item);
        }
    }
}
