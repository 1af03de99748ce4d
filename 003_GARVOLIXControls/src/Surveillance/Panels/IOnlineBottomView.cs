/*
 * Contract for a cell's bottom overlay that shares a surveillance cell controller and exposes
 * nested manual record and snapshot button views. Callers size it, position it, show or hide it,
 * reflect whether sound is on, and display the current stream type.
 */
using System.Windows.Controls;
using System.Drawing;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.Controls.Surveillance.Panels
{
	public interface IOnlineBottomView
	{
		ISurveillanceCellController Controller { get; set; }

		IManualRecordButtonView ManualRecordButtonView { get; }

		ISnapshotButtonView SnapshotButtonView { get; }

		void HideControl();

		void ShowControl();

		void SetWidth(int width);

		/// <summary>
		/// Point here is System.Drawing.Point, with integer coordinates, because System.Drawing is
		/// imported and System.Windows is not.
		/// </summary>
		void SetLocation(Point point);

		void SetSoundSwitchOnButton(bool isSoundEnabled);

		void SetStreamTypeName(MarshalStreamTypes streamType);
	}
}
