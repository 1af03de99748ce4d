/*
 * Contract for a custom title bar. Create builds it as a Border, and it exposes content slots for
 * custom buttons and an icon along with a settable style. It can enable or disable its buttons and
 * raises minimize, restore, maximize and close events.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace GARVOLIX.Controls.WindowBase
{
	public interface IGarvolixTitleBar
	{
		Border Create();
		ContentControl CustomButtonContent { get; }
		ContentControl IconContent { get; }
		Style StyleTitleBar { get; set; }
		void EnableButtons(bool enabled, bool canAlwaysEnabled = false);

		event EventHandler OnMinimize;
		event EventHandler OnRestore;
		event EventHandler OnMaximize;
		event EventHandler OnClose;
	}
}
