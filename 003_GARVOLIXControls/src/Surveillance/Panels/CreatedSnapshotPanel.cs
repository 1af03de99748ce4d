/*
 * Provides a ready-made AutoHideLabel that reports a snapshot was taken. It starts hidden,
 * measures 120 by 30, and shows bold pale-yellow resource text on the shared cell background.
 */
using GARVOLIX.Controls.Resources;
using System.Drawing;
using GARVOLIX.Controls.Surveillance.Helpers;

namespace GARVOLIX.Controls.Surveillance.Panels
{
	public class CreatedSnapshotPanel : GARVOLIX.MediaSource.AutoHideLabel
	{
		public CreatedSnapshotPanel()
		{
			this.Name = "_lbSnapshotExecuted";
			this.LabelText = UiCoreResource.VideoControl_SnapshotDone;
			this.Visible = false;
			this.Size = new Size(120, 30);
			this.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
			this.ForeColor = Color.FromArgb(253, 254, 192);
			this.BackColor = WinformStyleHelper.CellBackground;
		}
	}
}
