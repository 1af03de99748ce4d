/*
 * Extends the tab custom control with a flag for loading when the data context changes, and with
 * the filter panel's visibility.
 */
using System.Windows;
using GARVOLIX.Controls.TabControl.Tabs;

namespace GARVOLIX.Controls.TreeControl
{
	public interface ITreeViewControl : ITabCustomControl
	{
		bool IsNeedLoadWhenDataContextChanged { get; set; }

		Visibility FilterPanelVisibility { get; set; }
	}
}
