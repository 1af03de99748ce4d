/*
 * Menu item that, when IsSetAutoWidth is on, sets its width on each paint to one pixel more than
 * the clip rectangle and resets its margin.
 */
using System.Windows.Forms;
using GARVOLIX.Controls.Surveillance.Helpers;

namespace GARVOLIX.Controls.Surveillance.ContextMenus
{
    public class CustomToolStripItem : ToolStripMenuItem
    {
        public bool IsSetAutoWidth { get; set; }
        protected override void OnPaint(PaintEventArgs e)
        {
            if (IsSetAutoWidth)
            {
                Width = e.ClipRectangle.Width + 1;
                ResetMargin();
            }
            base.OnPaint(e);

        }
    }
}
