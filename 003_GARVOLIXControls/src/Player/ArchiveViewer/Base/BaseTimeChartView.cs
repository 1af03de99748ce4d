/*
 * Abstract base for a time-axis chart over a shown time interval: derived classes recompute what
 * to show on each resize and draw it on each antialiased paint, and a left press records the X
 * where a drag starts.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GARVOLIX.ViewModels.Player.ArchiveViewer.Base;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.Controls.Player.ArchiveViewer.Base
{
    public abstract class BaseTimeChartView<TTimeChartController> : BasePlayerView<TTimeChartController>
        where TTimeChartController : class, IBaseChartController
    {
        protected ITimeInterval ShowedInterval;

        protected int LastMousePosition;

        protected BaseTimeChartView(TTimeChartController controller) : base(controller)
        {
            InitializeComponent();

            MouseMove += OnMouseMove;
            MouseDown += OnMouseDown;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            BackColor = System.Drawing.Color.White;
            DoubleBuffered = true;
            Dock = System.Windows.Forms.DockStyle.Fill;
            Margin = System.Windows.Forms.Padding.Empty;
            Name = "BaseTimeChartView";
            Padding = System.Windows.Forms.Padding.Empty;
            Size = new System.Drawing.Size(712, 30);
            ResumeLayout(false);
        }

        /// <summary>
        /// Converts a pixel width into minutes of the shown interval: a 600 px control showing 60
        /// minutes has 10 px per minute, so 50 px gives 5. With no interval the result is 0.
        /// </summary>
        protected double ConvertWidthToDuration(int width)
        {
            if (ShowedInterval == null)
            {
                return 0;
            }

            var duration = ShowedInterval.End - ShowedInterval.Start;
            var pixelWidth = Width / duration.TotalMinutes;

            return width / pixelWidth;
        }

        protected abstract void CalculateShownTimes();

        protected abstract void DrawShownTimes(PaintEventArgs e);

        protected abstract void OnMouseMove(object sender, MouseEventArgs e);

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            CalculateShownTimes();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            DrawShownTimes(e);
        }

        /// <summary>
        /// Only the left button updates LastMousePosition.
        /// </summary>
        protected void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                LastMousePosition = e.Location.X;
            }
        }
    }
}
