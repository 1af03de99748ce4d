using System.Windows.Forms;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.Controls.Surveillance.Panels
{
    /// <summary>
    /// Button of a cell's bottom bar that saves a snapshot of the cell's picture.
    /// </summary>
    public class SnapshotButtonView : Button, ISnapshotButtonView
    {
        public ISurveillanceCellController Controller { get; set; }

        public SnapshotButtonView()
        {
            Text = ViewModels.Resources.SnapshotControl_SnapShotSettings;
            AutoSize = true;
            ForeColor = WinformStyleHelper.OverPanelControlForeColor;
            BackColor = WinformStyleHelper.OverPanelControlBackground;
            Click += SnapshotButtonView_Click;
        }

        private void SnapshotButtonView_Click(object sender, System.EventArgs e)
        {
            // Nothing to save before the bar is attached to a cell.
            if (Controller != null)
            {
                Controller.SaveSnapshot();
            }
        }

        protected override void Dispose(bool disposing)
        {
            Click -= SnapshotButtonView_Click;
            base.Dispose(disposing);
        }
    }
}
