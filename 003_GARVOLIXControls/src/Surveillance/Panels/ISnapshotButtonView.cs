/*
 * Contract for a snapshot button whose only member is its surveillance cell controller.
 */
using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.Controls.Surveillance.Panels
{
	public interface ISnapshotButtonView
	{
		ISurveillanceCellController Controller { get; set; }
	}
}
