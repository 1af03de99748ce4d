/*
 * A black WinForms surface that hands out its own window for outside drawing, can skip background
 * erasing, and keeps a snapshot notice label pinned to its bottom-right corner.
 */
namespace GARVOLIX.MediaSource
{
    public sealed partial class HwndControl : System.Windows.Forms.UserControl
    {
        private const int LABEL_MARGIN = 0;

        public HwndControl(bool supressBackgroundPaint = false)
        {
            SupressBackgroundPaint = supressBackgroundPaint;
            InitializeComponent();
            autoHideLabel1.LabelText = Resource.PhotoTaken;
            MinimumSize = new System.Drawing.Size(1, 1);
            BottomOffset = 2;
            BackColor = System.Drawing.Color.Black;
        }

        public bool SupressBackgroundPaint { get; set; }

        public void Clear()
        {
            // Paints straight onto the window, outside the normal paint cycle.
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(Handle))
            {
                g.Clear(BackColor);
            }
        }

        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            // When set, the background erase is skipped so content drawn directly into the window
            // is not wiped on repaint.
            if (SupressBackgroundPaint)
                return;
            base.OnPaintBackground(e);
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            // Example: at 387x151 with the 100x19 label and offset 2, the label lands at (287,
            // 130).
            int top = Height - autoHideLabel1.Height - BottomOffset;
            int left = Width - autoHideLabel1.Width;
            autoHideLabel1.Location = new System.Drawing.Point(left, top);
        }

        public int BottomOffset { get; set; }

        public void ShowSnapshotLabel()
        {
            autoHideLabel1.Visible = true;
        }

        public System.Windows.Forms.Control DrawingArea
        {
            get { return this; }
        }
    }
}
