using System;

namespace GARVOLIX.Controls.TabControl.Tabs.ChildControls
{
    /// <summary>
    /// One part of a tab as the starters register it: the type of the control that shows it
    /// (created when the tab page is built) and the view model the control gets as its data context.
    /// </summary>
    public abstract class TabControlBase<TControlVm> : ITabControlBase<Type, TControlVm>
    {
        public Type Control { get; private set; }

        public TControlVm ControlVm { get; private set; }

        protected TabControlBase(Type control, TControlVm controlVm)
        {
            Control = control;
            ControlVm = controlVm;
        }
    }
}
