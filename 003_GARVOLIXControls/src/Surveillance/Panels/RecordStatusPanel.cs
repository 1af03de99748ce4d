/*
 * Draws an 18-pixel red-square recording indicator that starts hidden. Callers can show or hide it
 * and change its tooltip. Each setter wraps its work in UiIBeginInvoke, and the tooltip it
 * attaches to the panel is created once in the constructor.
 */
using GARVOLIX.Controls.Surveillance.Helpers;
using System.Drawing;
using System.Windows.Forms;

namespace GARVOLIX.Controls.Surveillance.Panels
{
    public class RecordStatusPanel : Panel
    {
		private readonly ToolTip _toolTip;

		public RecordStatusPanel()
		{
			// With Opaque set, the framework does not paint the background, so OnPaint must cover
			// the whole 18 by 18 area itself.
			SetStyle(ControlStyles.Opaque | ControlStyles.SupportsTransparentBackColor, true);
			BackColor = Color.Transparent;
			Width = 18;
			Height = 18;
			Visible = false;

			_toolTip = new ToolTip();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			using (var brush = new SolidBrush(Color.White))
			{
				e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
				// The white fill covers the full control, then a red 14 by 14 square inset by 2 px
				// leaves a 2-pixel white frame.
				e.Graphics.FillRectangle(brush, 0, 0, 18, 18);
			}

			using (var brush = new SolidBrush(Color.Red))
			{
				e.Graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
				e.Graphics.FillRectangle(brush, 2, 2, 14, 14);
			}
		}

		public void SetChannelAssignedToFolder(bool isAssignedToFolder)
		{
			this.UiIBeginInvoke(() =>
				{
					// Only the unassigned case sets a tooltip here; when the channel is assigned,
					// the existing tooltip is left unchanged.
					if (!isAssignedToFolder)
					{
						_toolTip.SetToolTip(this, GARVOLIX.ViewModels.Resources.SurvCellViewModel_AnyToggleToolTipNotRecord);
					}
				});
		}

		public void SetRecordText(bool isRecord)
		{
			this.UiIBeginInvoke(() => _toolTip.SetToolTip(this, isRecord ? GARVOLIX.ViewModels.Resources.StopRecording : GARVOLIX.ViewModels.Resources.StartRecording));
		}

		public void SetRecordStatus(bool isRecord, string toolTip)
		{
			this.UiIBeginInvoke(
				() =>
				{
					// Visibility follows the recording flag, and BringToFront keeps the indicator
					// above its sibling controls.
					Visible = isRecord;
					_toolTip.SetToolTip(this, toolTip);
					BringToFront();
				});
		}
	}
}
