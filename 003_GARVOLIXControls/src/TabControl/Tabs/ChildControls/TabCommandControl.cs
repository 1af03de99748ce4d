using System;
using GARVOLIX.ViewModels.TabCommandControls;

namespace GARVOLIX.Controls.TabControl.Tabs.ChildControls
{
    /// <summary>
    /// The command panel of a tree tab.
    /// </summary>
    public class TabCommandControl : TabControlBase<ITabCommandControlVm>
    {
        public TabCommandControl(Type control, ITabCommandControlVm controlVm) : base(control, controlVm)
        {
        }
    }

}
