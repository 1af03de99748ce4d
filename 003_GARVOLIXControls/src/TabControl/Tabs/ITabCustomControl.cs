/*
 * Contract for a tab's content control that has a settable data context.
 */
using System.Windows.Controls;

namespace GARVOLIX.Controls.TabControl.Tabs
{
	public interface ITabCustomControl
	{
		Control GetControl();

		object DataContextControl { get; set; }
	}
}
