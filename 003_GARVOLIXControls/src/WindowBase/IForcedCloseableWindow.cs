/*
 * Contract for a window with a settable flag saying whether forced closing is allowed.
 */
using System.Windows;
using System.Windows.Controls;
using GARVOLIX.Controls.TabControl;

namespace GARVOLIX.Controls.WindowBase
{
	public interface IForcedCloseableWindow
	{
		bool CanForcedClose { get; set; }
	}
}
