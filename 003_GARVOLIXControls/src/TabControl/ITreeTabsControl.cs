/*
 * Contract for a tab host that wraps a WPF TabControl, can be initialised with its header hidden,
 * and reports the selected tab as a Guid.
 */
using System;
using System.Windows.Controls;

namespace GARVOLIX.Controls.TabControl
{
	public interface ITreeTabsControl
	{
		void Initialize(bool isHideHeader = false);

		System.Windows.Controls.TabControl TabsControl { get; }

		Control GetControl();

		Guid SelectedTab { get; }
	}
}
