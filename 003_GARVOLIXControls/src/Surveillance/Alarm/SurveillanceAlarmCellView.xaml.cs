/*
 * Shows an alarm surveillance cell with a numbered badge in its top bar, and treats two cells as
 * equal when their controllers are equal. The constructor puts the badge in front of the top
 * view's other children and moves the stream info view to the right of it; NumberLabel draws the
 * badge with a white frame.
 */
using System.Drawing;
using System.Windows.Forms;
using GARVOLIX.Controls.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.Alarm;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;

namespace GARVOLIX.Controls.Surveillance.Alarm
{
    public class SurveillanceAlarmCellView : BaseSurveillanceCellView<ISurveillanceAlarmCellController>, ISurveillanceAlarmCellView
    {
        public SurveillanceAlarmCellView(ISurveillanceAlarmCellController controller) : base(controller)
        {
            // Position is zero-based, so position 0 shows "1".
            var numberLabel = new NumberLabel
            {
                ForeColor = Color.White,
                BackColor = Color.Transparent,
                TextAlign = ContentAlignment.MiddleCenter,
                Text = (controller.Position + 1).ToString(),
                Left = 0,
                Width = 0
            };

            var onlineTopView = (Control) _onlineTopView;
            onlineTopView.Controls.Add(numberLabel);
            // Child index 0 puts the label at the front of the top view's z-order.
            onlineTopView.Controls.SetChildIndex(numberLabel, 0);

            var streamInfoView = (Control) _onlineTopView.StreamInfoView;
            // The label's width is still 0, so this places the stream info view at x = 20.
            streamInfoView.Location = new Point(numberLabel.Width + 20, 0);
            streamInfoView.SendToBack();
        }

        /// <summary>
        /// Accepts either a controller or another alarm cell view and compares through Controller
        /// in both cases; anything else, null included, gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var controller = obj as ISurveillanceAlarmCellController;
            if (controller != null)
            {
                return Controller.Equals(controller);
            }

            var view = obj as SurveillanceAlarmCellView;
            if (view == null)
            {
                return false;
            }

            return Controller.Equals(view.Controller);
        }

        public override int GetHashCode()
        {
            // XOR with the runtime type's hash makes views of different types with the same
            // identificator hash differently.
            return Controller.GetIdentificator.GetHashCode() ^ GetType().GetHashCode();
        }

        private class NumberLabel : Label
        {
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);

                // Shrinking by 2 keeps the right and bottom frame edges inside the clip area,
                // since DrawRectangle covers width + 1 pixels.
                var rectangle = new Rectangle(e.ClipRectangle.X, e.ClipRectangle.Y, e.ClipRectangle.Width - 2, e.ClipRectangle.Height - 2);
                e.Graphics.DrawRectangle(Pens.White, rectangle);
            }
        }
    }
}
