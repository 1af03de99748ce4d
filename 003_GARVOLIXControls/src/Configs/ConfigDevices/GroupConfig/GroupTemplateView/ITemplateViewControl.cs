/*
 * Exposes a template view as a WPF UserControl with a data context that can be read and set.
 */
using System.Windows.Controls;

namespace GARVOLIX.Controls.Configs.ConfigDevices.GroupConfig.GroupTemplateView
{
	public interface ITemplateViewControl
	{
		UserControl ThisControl { get; }

		object DataContext { get; set; }
	}
}
