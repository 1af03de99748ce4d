using System.Windows.Controls;

namespace GARVOLIX.Controls.WindowStructureControls
{
    /// <summary>
    /// Structure control of the operator's, the player's and the web settings' windows: a content
    /// area (a Grid the window fills, unless the window sets its own content) over a footer line.
    /// </summary>
    public class CommonControl : BaseControl
    {
        public CommonControl()
        {
            ContentArea = new Grid();
            Footer = new FooterControl();
        }

        /// <summary>
        /// Text of the footer line.
        /// </summary>
        public string FooterText
        {
            get { return Footer.Text; }
            set { Footer.Text = value; }
        }
    }
}
