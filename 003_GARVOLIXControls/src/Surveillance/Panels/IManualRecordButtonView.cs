/*
 * Contract for a manual record button tied to a surveillance cell controller; callers show or hide
 * it, read its width, mark whether its channel is assigned to a folder, and set its record state
 * with a tooltip.
 */
using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.Controls.Surveillance.Panels
{
	public interface IManualRecordButtonView
	{
		ISurveillanceCellController Controller { get; set; }

		void SetChannelAssignedToFolder(bool isAssignedToFolder);

		void HideControl();

		void ShowControl();

		int GetWidth();

		void SetRecordStatus(bool isRecord, string toolTip);
	}
}
