using System.Drawing;
using System.Windows.Forms;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.Controls.Surveillance.Panels
{
    /// <summary>
    /// Top bar of a camera cell: the stream information at the left, the expand (full layout /
    /// minimal layout) and close buttons at the right. Shown while the mouse is over the cell.
    /// </summary>
    public class OnlineTopView : Panel, IOnlineTopView
    {
        private const string ExpandGlyph = "\u25A1";
        private const string CollapseGlyph = "\u25A3";

        private readonly IStreamInfoView _streamInfoView;
        private readonly Button _btnExpand;
        private readonly Button _btnClose;

        public OnlineTopView()
        {
            Padding = new Padding(3);
            Height = 26;
            BackColor = WinformStyleHelper.OverPanelBackground;

            _btnClose = CreateButton("\u2715");
            _btnClose.Click += BtnClose_Click;
            Controls.Add(_btnClose);

            _btnExpand = CreateButton(ExpandGlyph);
            _btnExpand.Click += BtnExpand_Click;
            Controls.Add(_btnExpand);

            _streamInfoView = IoCControls.Instance.Get<IStreamInfoView>();
            // Registered implementations must derive from Control, or this cast throws. It is
            // placed, not docked, so a cell can put its own badge in front of it.
            var streamInfoView = (Control)_streamInfoView;
            streamInfoView.Location = new Point(0, 0);
            Controls.Add(streamInfoView);
        }

        public ISurveillanceCellController Controller { get; set; }

        public IStreamInfoView StreamInfoView
        {
            get { return _streamInfoView; }
        }

        public void HideControl()
        {
            Visible = false;
            SendToBack();
        }

        public void ShowControl()
        {
            Visible = true;
            BringToFront();
        }

        public void SetWidth(int width)
        {
            Width = width;
        }

        public void ChangeButtonIconExpandAndCollapse(bool isMinimal)
        {
            _btnExpand.Text = isMinimal ? CollapseGlyph : ExpandGlyph;
        }

        private void BtnExpand_Click(object sender, System.EventArgs e)
        {
            if (Controller != null)
            {
                Controller.Expand();
            }
        }

        private void BtnClose_Click(object sender, System.EventArgs e)
        {
            if (Controller != null)
            {
                Controller.Close();
            }
        }

        private static Button CreateButton(string glyph)
        {
            return new Button
            {
                Text = glyph,
                Width = 24,
                Dock = DockStyle.Right,
                ForeColor = WinformStyleHelper.OverPanelControlForeColor,
                BackColor = WinformStyleHelper.OverPanelControlBackground
            };
        }

        protected override void Dispose(bool disposing)
        {
            _btnExpand.Click -= BtnExpand_Click;
            _btnClose.Click -= BtnClose_Click;
            if (disposing)
            {
                _streamInfoView.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
