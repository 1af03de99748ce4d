using System;
using GARVOLIX.Controls.TabControl.Tabs.ChildControls;

namespace GARVOLIX.Controls.TabControl.Tabs.TabMetadata
{
    /// <summary>
    /// What the tab holder keeps for one tab: its id, its header and its main part.
    /// </summary>
    public abstract class BaseTabMetadata<TTabViewControlVm> : IBaseTabMetadata<TTabViewControlVm>
    {
        public Guid Id { get; private set; }

        public string Header { get; private set; }

        public ITabControlBase<Type, TTabViewControlVm> TabControl { get; private set; }

        protected BaseTabMetadata(Guid id, string header, ITabControlBase<Type, TTabViewControlVm> tabControl)
        {
            Id = id;
            Header = header;
            TabControl = tabControl;
        }
    }
}
