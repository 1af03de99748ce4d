namespace GARVOLIX.MediaSource
{
    /// <summary>
    /// Label that hides itself AutoHideInterval milliseconds after it is made visible.
    /// </summary>
    public class AutoHideLabel : System.Windows.Forms.Label
    {
        private readonly System.Windows.Forms.Timer _hideTimer = new System.Windows.Forms.Timer();

        public AutoHideLabel()
        {
            AutoHideInterval = 2000;
            _hideTimer.Tick += HideTimer_Tick;
        }

        /// <summary>
        /// Time in ms the label stays visible once shown.
        /// </summary>
        public int AutoHideInterval
        {
            get { return _hideTimer.Interval; }
            set { _hideTimer.Interval = value; }
        }

        /// <summary>
        /// Text shown by the label.
        /// </summary>
        public string LabelText
        {
            get { return Text; }
            set { Text = value; }
        }

        protected override void OnVisibleChanged(System.EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Each showing restarts the countdown; hiding stops it.
            _hideTimer.Stop();
            if (Visible)
            {
                _hideTimer.Start();
            }
        }

        private void HideTimer_Tick(object sender, System.EventArgs e)
        {
            _hideTimer.Stop();
            Visible = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _hideTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
