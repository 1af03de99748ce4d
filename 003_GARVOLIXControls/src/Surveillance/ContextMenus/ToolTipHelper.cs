/*
 * Shows a custom-drawn hint for a menu item. The constructor turns off the item's own auto
 * tooltip, sets up an owner-drawn ToolTip with fixed delays and hooks MouseHover and MouseLeave,
 * either on the HighlightingControlHost or on the plain item. Hover shows HintText 20 px below the
 * cursor in the item's owner and Leave hides it; _isShowToolTip keeps either from acting twice in
 * a row. Popup sizes the tip from HintText in the same Helvetica 9 pt font that Draw uses. Dispose
 * detaches all handlers and hides the tip.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GARVOLIX.Controls.Surveillance.ContextMenus
{
    public class ToolTipHelper : IDisposable
    {
        protected readonly ToolTip _toolTip = new ToolTip();

        /// <summary>
        /// Milliseconds the tip stays visible while the cursor rests.
        /// </summary>
        private const int HintDisplayTime = 32000;

        private const int InitialHintDisplayTime = 100; // инициализации делея

        private const int ReshowHintDisplayTime = 100;  // переотображения делэя

        private readonly ToolStripItem _item;

        /// <summary>
        /// True from a hover until the next leave, even when HintText was empty and nothing was
        /// shown.
        /// </summary>
        private bool _isShowToolTip;

        /// <summary>
        /// Can change after construction, e.g. through ChangeNameItem's hint callback; the next
        /// hover and popup use the new text.
        /// </summary>
        public string HintText { get; set; }

        public ToolTipHelper(ToolStripItem item, string hint)
        {
            _item = item;
            _item.AutoToolTip = false;

            HintText = hint;

            _toolTip.OwnerDraw = true;
            _toolTip.BackColor = Color.FromArgb(254, 255, 222);
            _toolTip.Draw += tooltip_Draw;
            _toolTip.Popup += tooltip_Popup;

            _toolTip.AutoPopDelay = HintDisplayTime;
            _toolTip.InitialDelay = InitialHintDisplayTime;
            _toolTip.ReshowDelay = ReshowHintDisplayTime;

            // For hosted controls the cast selects the HighlightingControlHost's own MouseHover
            // and MouseLeave members; Dispose makes the same choice, so handlers come off the same
            // events they were added to.
            var controlHost = _item as HighlightingControlHost;
            if (controlHost != null)
            {
                controlHost.MouseHover += _item_MouseHover;
                controlHost.MouseLeave += _item_MouseLeave;
            }
            else
            {
                _item.MouseHover += _item_MouseHover;
                _item.MouseLeave += _item_MouseLeave;
            }
        }

        private void tooltip_Draw(object sender, DrawToolTipEventArgs e)
        {
            var bounds = e.Bounds;
            bounds.Offset(0,0);
            // The bounds are moved to the origin, so drawing starts at the tooltip window's
            // top-left corner.
            bounds.Location = new Point(0,0);

            // The event args are rebuilt to draw with this tooltip's colours and the hint font,
            // not the defaults.
            var eNew = new DrawToolTipEventArgs(e.Graphics, e.AssociatedWindow, e.AssociatedControl, bounds, e.ToolTipText,
                _toolTip.BackColor, _toolTip.ForeColor, GetHintFont());

            eNew.DrawBackground();
            eNew.DrawBorder();

            eNew.DrawText(TextFormatFlags.TextBoxControl);
        }

        private void tooltip_Popup(object sender, PopupEventArgs e)
        {
            // Measured from HintText rather than from the popup's text; the two are the same when
            // the tip is shown by _item_MouseHover.
            e.ToolTipSize = TextRenderer.MeasureText(HintText, GetHintFont());
            e.ToolTipSize = new Size(e.ToolTipSize.Width, e.ToolTipSize.Height);
        }

        public void Hide()
        {
            // Hides on the item's Owner, the same window that Show uses.
            _toolTip.Hide(_item.Owner);
        }

        private void _item_MouseHover(object sender, EventArgs e)
        {
            if (_isShowToolTip)
            {
                return;
            }

            // Set even when there is no hint text, so the next MouseLeave still runs Hide and
            // resets the flag.
            _isShowToolTip = true;

            if (!string.IsNullOrEmpty(HintText))
            {
                // The cursor is converted to the owner's client coordinates and moved 20 px down,
                // e.g. cursor at client (50, 10) puts the tip at (50, 30).
                var location = _item.Owner.PointToClient(Cursor.Position);
                location.Offset(0, 20);

                _toolTip.Show(HintText, _item.Owner, location);
            }
        }

        private void _item_MouseLeave(object sender, EventArgs e)
        {
            if (!_isShowToolTip)
            {
                return;
            }

            _isShowToolTip = false;

            _toolTip.Hide(_item.Owner);
        }

        private Font GetHintFont()
        {
            // Both Draw and Popup call this, so the measured size and the drawn text use the same
            // font.
            return new Font("Helvetica", 9f, FontStyle.Regular);
        }

        public void Dispose()
        {
            _toolTip.Draw -= tooltip_Draw;
            _toolTip.Popup -= tooltip_Popup;

            // Hides any visible tip before the handlers that would hide it on leave are removed.
            _toolTip.Hide(_item.Owner);

            var controlHost = _item as HighlightingControlHost;
            if (controlHost != null)
            {
                controlHost.MouseHover -= _item_MouseHover;
                controlHost.MouseLeave -= _item_MouseLeave;
            }
            else
            {
                _item.MouseHover -= _item_MouseHover;
                _item.MouseLeave -= _item_MouseLeave;
            }
        }
    }
}
