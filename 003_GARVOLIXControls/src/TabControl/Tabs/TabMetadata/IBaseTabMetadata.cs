/*
 * Extends tab metadata with a control entry whose control is given as a System.Type and whose view
 * model is typed covariantly.
 */
using GARVOLIX.Controls.TabControl.Tabs.ChildControls;

namespace GARVOLIX.Controls.TabControl.Tabs.TabMetadata
{
	public interface IBaseTabMetadata<out TTabViewControlVm> : ITabMetadata
	{
		#region Properties

		ITabControlBase<System.Type, TTabViewControlVm> TabControl { get; }

		#endregion Properties
	}
}
