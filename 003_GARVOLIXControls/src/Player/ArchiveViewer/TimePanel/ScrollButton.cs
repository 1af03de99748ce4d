/*
 * Flat button used as the scroll bar thumb; its Paint handler draws a raised 3D border around its
 * client rectangle after the button's own rendering.
 */
using System.Windows.Forms;
using GARVOLIX.Controls.Surveillance.Helpers;

namespace GARVOLIX.Controls.Player.ArchiveViewer.TimePanel
{
    public class ScrollButton : Button
    {
        public ScrollButton()
        {
            Paint += OnPaint;
        }

        protected void OnPaint(object sender, PaintEventArgs e)
        {
            var rec = ClientRectangle;
            ControlPaint.DrawBorder3D(e.Graphics, rec, Border3DStyle.RaisedOuter);
        }
    }
}
