/*
 * WinForms label that shows a cell's layout position as its text, using fixed styling and filling
 * its parent.
 */
using System.Drawing;
using System.Windows.Forms;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.TimePanel
{
    public sealed class CellNumberLabel : Label
    {
        private int _layoutPosition;

        /// <summary>
        /// Setting the position also rewrites Text, so the shown number always matches
        /// LayoutPosition.
        /// </summary>
        public int LayoutPosition
        {
            get { return _layoutPosition; }
            set
            {
                _layoutPosition = value;
                Text = value.ToString();
            }
        }

        /// <summary>
        /// Double buffering reduces flicker on redraw, and the 30 by 30 size only applies until
        /// docking fills the parent.
        /// </summary>
        public CellNumberLabel(int layoutPosition)
        {
            LayoutPosition = layoutPosition;
            BackColor = Color.FromArgb(164, 174, 185);
            BorderStyle = BorderStyle.None;
            Font = new Font("Arial", 10);
            TextAlign = ContentAlignment.MiddleCenter;
            DoubleBuffered = true;
            ForeColor = Color.White;
            Margin = new Padding(3, 3, 3, 3);
            Dock = DockStyle.Fill;
            Size = new Size(30, 30);
        }

    }
}
