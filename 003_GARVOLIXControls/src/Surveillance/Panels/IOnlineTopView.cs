/*
 * Contract for a cell's top overlay tied to a surveillance cell controller; it exposes a nested
 * stream info view, takes a width, shows or hides itself, and swaps its expand or collapse icon
 * for minimal mode.
 */
using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.Controls.Surveillance.Panels
{
	public interface IOnlineTopView
	{
		ISurveillanceCellController Controller { get; set; }

		IStreamInfoView StreamInfoView { get; }

		void HideControl();

		void ShowControl();

		void SetWidth(int width);

		void ChangeButtonIconExpandAndCollapse(bool isMinimal);
	}
}
