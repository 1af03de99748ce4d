/*
 * Draws the archive player's time panel in WinForms. An outer table holds a block of per-cell
 * time-chart rows, a timeline row, a scroll bar row and arrow buttons, and user actions go to the
 * ITimePanelController given to the constructor. The controller feeds views back through
 * AddTimeLine, AddScrollBar and AddTimeChartsToPanel, and it switches the left and right slide
 * buttons on and off. Both tables use the same nine column widths, so column 5 of the chart rows
 * lines up with the timeline and scroll bar. TimePanelButton paints each arrow as a rotated
 * triangle over a thin shadow frame.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GARVOLIX.Controls.Player.ArchiveViewer.Base;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.TimePanel;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;

namespace GARVOLIX.Controls.Player.ArchiveViewer.TimePanel
{
    public class TimePanelView : BasePlayerView<ITimePanelController>, ITimePanelView
    {
        /// <summary>
        /// This is how many minutes the chart moves per click: the left button sends -5 and the
        /// right button sends +5.
        /// </summary>
        private const double SlideMinute = 5.0;
        private readonly TimePanelButton _moveLeftButton;
        private readonly TimePanelButton _moveRightButton;
        /// <summary>
        /// Holds the number of chart rows currently laid out after clamping, so
        /// AddTimeChartsToPanel skips the rebuild when a new request clamps to the same value.
        /// </summary>
        private int _cellCount;
        private ITimelineChartView _timelineChartView;
        private IScrollBarView _scrollBarChartView;
        public TimePanelView(ITimePanelController controller) : base(controller)
        {
            InitializeComponent();

            _moveRightButton = CreateMoveRightButton();
            _moveLeftButton = CreateMoveLeftButton();
            var moveUpButton = CreateMoveUpButton();
            var moveDownButton = CreateMoveDownButton();
            MouseWheelMessageFilter.Instance.IsActive = true;
            // The timeline goes in the 45-pixel row 4 and the scroll bar in the 15-pixel row 5,
            // both in the stretching column 5.
            layoutTablePanel.Controls.Add(_timelineChartView as Control, 5, 4);
            layoutTablePanel.Controls.Add(_scrollBarChartView as Control, 5, 5);
            // The up button sits in row 0 and the down button in row 4, both in the 30-pixel
            // column 1.
            layoutTablePanel.Controls.Add(moveUpButton, 1, 0);
            layoutTablePanel.Controls.Add(moveDownButton, 1, 4);
            layoutTablePanel.MouseWheel += LayoutTablePanelOnMouseWheel;
        }
        private TimePanelButton CreateMoveLeftButton()
        {
            // The button starts disabled until EnableMoveLeftButton turns it on, and its angle of
            // 180 turns the right-pointing triangle to point left.
            var button = new TimePanelButton()
                             {
                                 RotationAngle = 180,
                                 Text = "",
                                 Dock = DockStyle.Fill,
                                 Enabled = false,
                                 Width = 50,
                                 Height = 15,
                                 ForeColor = WinformStyleHelper.OverPanelControlForeColor,
                                 BackColor = WinformStyleHelper.OverPanelControlBackground,
                                 FlatStyle = FlatStyle.Flat,
                                 FlatAppearance ={ BorderSize = 0},
                             };
            button.Click += MoveLeftButtonOnClick;
            return button;
        }

        private TimePanelButton CreateMoveRightButton()
        {
            var button = new TimePanelButton()
            {
                RotationAngle = 0,
                Text = "",
                Dock = DockStyle.Fill,
                Enabled = false,
                Width = 50,
                Height = 15,
                ForeColor = WinformStyleHelper.OverPanelControlForeColor,
                BackColor = WinformStyleHelper.OverPanelControlBackground,
                FlatStyle = FlatStyle.Flat,
                FlatAppearance = { BorderSize = 0 },
            };
            button.Click += MoveRightButtonOnClick;
            return button;
        }
        private TimePanelButton CreateMoveUpButton()
        {
            // An angle of 270 makes the triangle point up in screen coordinates, where y grows
            // downward.
            var button = new TimePanelButton()
            {
                RotationAngle = 270,
                Text = "",
                Width = 24,
                Height = 24,
                ForeColor = WinformStyleHelper.TimepanelButtonBackgroundColor,
                BackColor = WinformStyleHelper.TimepanelButtonBackgroundColor,
                FlatStyle = FlatStyle.Flat,
                FlatAppearance = { BorderSize = 0 },
            };
            button.Click += MoveCellNumbersUpOnClick;
            return button;
        }
        private TimePanelButton CreateMoveDownButton()
        {
            // An angle of 90 makes the triangle point down.
            var button = new TimePanelButton()
            {
                RotationAngle = 90,
                Text = "",
                Width = 24,
                Height = 24,
                ForeColor = WinformStyleHelper.TimepanelButtonBackgroundColor,
                BackColor = WinformStyleHelper.TimepanelButtonBackgroundColor,
                FlatStyle = FlatStyle.Flat,
                FlatAppearance = { BorderSize = 0 },
            };
            button.Click += MoveCellNumbersDownOnClick;
            return button;
        }

        /// <summary>
        /// Brings the chart table to rowCount rows by trimming row styles from the end or by
        /// appending 30-pixel rows. For example, going from 4 to 2 rows removes the styles at index
        /// 3 and then 2, and going from 2 to 5 adds three rows.
        /// </summary>
        private void MakeTimeChartLayout(int rowCount)
        {
            int count = timeChartLayoutPanel.RowCount;
            if (count == rowCount)
            {
                return;
            }
            if (count > rowCount)
            {
                for (int i = count; i > rowCount; i--)
                {
                    timeChartLayoutPanel.RowStyles.RemoveAt(i - 1);
                }
            }
            else
            {
                for (int i = 0; i < rowCount - count; i++)
                {
                    timeChartLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
                }
            }
            timeChartLayoutPanel.RowCount = rowCount;
        }

        /// <summary>
        /// Passes the wheel to the controller only when the pointer is in the chart area. That area
        /// runs from the top of the chart rows to the bottom of the outer table and spans the
        /// timeline's horizontal extent.
        /// </summary>
        private void LayoutTablePanelOnMouseWheel(object sender, MouseEventArgs e)
        {
            int x = 0, width = 0;
            int y = timeChartLayoutPanel.Location.Y;
            int height = layoutTablePanel.Height - y;
            var chartControl = _timelineChartView as Control;
            // Without a timeline view the width stays 0, so the rectangle contains no point and
            // the wheel is ignored.
            if (chartControl != null)
            {
                x = chartControl.Location.X;
                width = chartControl.Width;
            }
            var rectangle = new Rectangle(x, y, width, height);
            if (rectangle.Contains(e.Location))
            {
                var delta = e.Delta;
                // This is the pointer's horizontal position as a fraction of the whole view width,
                // so X 400 on an 800-pixel view gives 0.5.
                var percent = e.Location.X / (double)Width;
                Controller.MouseWheel(delta, percent);
            }
        }

        private void MoveLeftButtonOnClick(object sender, EventArgs eventArgs)
        {
            Controller.MoveTimeChart(-SlideMinute);
        }

        private void MoveRightButtonOnClick(object sender, EventArgs eventArgs)
        {
            Controller.MoveTimeChart(SlideMinute);
        }
        private void MoveCellNumbersUpOnClick(object sender, EventArgs e)
        {
            Controller.MoveTimeChartsUp();
        }
        private void MoveCellNumbersDownOnClick(object sender, EventArgs e)
        {
            Controller.MoveTimeChartsDown();
        }
        /// <summary>
        /// Lays out one label and one chart view per row for the given controllers, which are keyed
        /// by labels with a 1-based LayoutPosition. Each view comes from its controller, or is
        /// created if the controller has none.
        /// </summary>
        public void AddTimeChartsToPanel(System.Collections.Generic.Dictionary<CellNumberLabel, IChartController> timeChartControllers,
                                         int cellCount = -1)
        {
            if (cellCount == -1)
            {
                foreach (var pair in timeChartControllers)
                {
                    var chartView = pair.Value.GetView() ?? new ChartView(pair.Value);
                }
            }
            else
            {
                // The requested count is clamped to the controller's maximum, so a request for 9
                // cells with a maximum of 4 gives 4 rows.
                int count = cellCount <= Controller.TimeChartMaxCount ? cellCount : Controller.TimeChartMaxCount;

                if (_cellCount == count)
                {
                    return;
                }
                _cellCount = count;
                SuspendLayout();
                // Clearing also removes the move buttons, which is why they are added again after
                // the rows.
                timeChartLayoutPanel.Controls.Clear();
                MakeTimeChartLayout(_cellCount);
                for (int i = 0; i < timeChartLayoutPanel.RowCount; i++)
                {
                    // Row i takes the controller whose label has LayoutPosition i + 1.
                    var pair = timeChartControllers.FirstOrDefault(p => p.Key.LayoutPosition - 1 == i);
                    var label = pair.Key;
                    // Labels go in column 1 and chart views in column 5, the stretching column.
                    timeChartLayoutPanel.Controls.Add(label, 1, label.LayoutPosition - 1);
                    var chartView = pair.Value.GetView() ?? new ChartView(pair.Value);
                    timeChartLayoutPanel.Controls.Add(chartView as Control, 5, label.LayoutPosition - 1);
                }
                // The left button spans every chart row in column 3 and the right button does the
                // same in column 7, so together they flank the charts.
                timeChartLayoutPanel.SetRowSpan(_moveLeftButton, timeChartLayoutPanel.RowCount);
                timeChartLayoutPanel.Controls.Add(_moveLeftButton, 3, 0);
                timeChartLayoutPanel.SetRowSpan(_moveRightButton, timeChartLayoutPanel.RowCount);

                timeChartLayoutPanel.Controls.Add(_moveRightButton, 7, 0);
                // Layout was suspended, so the whole rebuild is laid out once here.
                ResumeLayout();
            }
        }
        public void AddTimeLine(ITimelineChartController controller)
        {
            SuspendLayout();
            // A null controller leaves the current timeline view unchanged.
            if (controller != null)
            {
                // Reuses the controller's existing view or creates a new one, and only stores the
                // result in the field.
                _timelineChartView = (controller.GetView() ?? new TimelineChartView(controller)) as
                                     ITimelineChartView;
            }
            ResumeLayout();
        }
        public void AddScrollBar(IScrollBarController controller)
        {
            SuspendLayout();
            // As in AddTimeLine, a null controller leaves the current scroll bar view unchanged.
            if (controller != null)
            {
                _scrollBarChartView = (controller.GetView() ?? new ScrollBarView(controller)) as IScrollBarView;
            }
            ResumeLayout();
        }

        public void EnableMoveRightButton(bool enable)
        {
            if (_moveRightButton != null)
            {
                _moveRightButton.Enabled = enable;
            }
        }

        public void EnableMoveLeftButton(bool enable)
        {
            if (_moveLeftButton != null)
            {
                _moveLeftButton.Enabled = enable;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components = null;
        private void InitializeComponent()
        {
            this.timeChartLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.layoutTablePanel = new System.Windows.Forms.TableLayoutPanel();
            this.layoutTablePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // timeChartLayoutPanel
            // 
            this.timeChartLayoutPanel.AutoSize = true;
            this.timeChartLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.timeChartLayoutPanel.ColumnCount = 9;
            this.layoutTablePanel.SetColumnSpan(this.timeChartLayoutPanel, 9);
            this.timeChartLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.timeChartLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.timeChartLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.timeChartLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.timeChartLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 7F));
            this.timeChartLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.timeChartLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 7F));
            this.timeChartLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.timeChartLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.timeChartLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.timeChartLayoutPanel.Location = new System.Drawing.Point(0, 45);
            this.timeChartLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.timeChartLayoutPanel.Name = "timeChartLayoutPanel";
            this.timeChartLayoutPanel.Size = new System.Drawing.Size(800, 1);
            this.timeChartLayoutPanel.TabIndex = 7;
            // 
            // layoutTablePanel
            // 
            this.layoutTablePanel.AutoSize = true;
            this.layoutTablePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.layoutTablePanel.ColumnCount = 9;
            this.layoutTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.layoutTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.layoutTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.layoutTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.layoutTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 7F));
            this.layoutTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layoutTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 7F));
            this.layoutTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.layoutTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.layoutTablePanel.Controls.Add(this.timeChartLayoutPanel, 0, 2);
            this.layoutTablePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutTablePanel.Location = new System.Drawing.Point(0, 0);
            this.layoutTablePanel.Margin = new System.Windows.Forms.Padding(0);
            this.layoutTablePanel.Name = "layoutTablePanel";
            this.layoutTablePanel.RowCount = 6;
            this.layoutTablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.layoutTablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 7F));
            this.layoutTablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.layoutTablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 7F));
            this.layoutTablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.layoutTablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.layoutTablePanel.Size = new System.Drawing.Size(800, 150);
            this.layoutTablePanel.TabIndex = 0;
            // 
            // TimePanelView
            // 
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.layoutTablePanel);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MinimumSize = new System.Drawing.Size(800, 100);
            this.Name = "TimePanelView";
            this.Size = new System.Drawing.Size(800, 150);
            this.layoutTablePanel.ResumeLayout(false);
            this.layoutTablePanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TableLayoutPanel timeChartLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel layoutTablePanel;

    }

    /// <summary>
    /// A flat arrow button that paints its own frame shadows and a triangle turned by RotationAngle
    /// degrees.
    /// </summary>
    internal class TimePanelButton : Button
    {
        /// <summary>
        /// Gives the turn in degrees, clockwise on screen, from a right-pointing triangle: 0 is
        /// right, 90 down, 180 left and 270 up.
        /// </summary>
        public int RotationAngle
        {
            get;
            set;
        }

        public TimePanelButton()
        {
            Paint += OnPaint;
        }

        private void DrawShadows(PaintEventArgs e)
        {
            int x = ClientRectangle.X;
            int y = ClientRectangle.Y;
            int width = ClientRectangle.Width;
            int height = ClientRectangle.Height;
            // Padding is set here on every paint, before DrawTriangle reads it to inset the
            // triangle, and the 3-pixel bottom leaves room for the shadow lines.
            Padding = new Padding(1, 1, 1, 3);
            int alphaValue = 125;
            // Draws three shades with alpha 125: light lines at the top and bottom, a middle-shade
            // outline down the sides and along the bottom, and a dark line just above it.
            using (var pen = new Pen(WinformStyleHelper.LightGreyShadow.LightShadowColor(alphaValue), 1))
            {
                e.Graphics.DrawLine(pen, x, y, width, y);
                e.Graphics.DrawLine(pen, x, height - 1, width, height - 1);
            }
            using (var pen = new Pen(WinformStyleHelper.LightGreyShadow.MiddleShadowColor(alphaValue), 1))
            {
                e.Graphics.DrawLine(pen, x, y + 1, x, height - 2);
                e.Graphics.DrawLine(pen, x + 1, height - 2, width - 2, height - 2);
                e.Graphics.DrawLine(pen, width - 1, height - 2, width - 1, y + 1);
            }
            using (var pen = new Pen(WinformStyleHelper.LightGreyShadow.DarkShadowColor(alphaValue), 1))
            {
                e.Graphics.DrawLine(pen, x + 1, height - 3, width - 2, height - 3);
            }
        }

        /// <summary>
        /// Rotates initPoint about midPoint by RotationAngle with the standard rotation formula and
        /// rounds the result to whole pixels. Because y points down, a positive angle turns
        /// clockwise on screen, so (17, 11) about (12, 11) at 90 degrees gives (12, 16).
        /// </summary>
        private Point RotatedPoint(Point initPoint,Point midPoint)
        {
            int x = initPoint.X - midPoint.X;
            int y = initPoint.Y - midPoint.Y;
            double angle = RotationAngle * Math.PI / 180;

            double cosA = Math.Cos(angle);
            double sinA = Math.Sin(angle);
            double xRet = x * cosA - y * sinA;
            double yRet = x * sinA + y * cosA;

            x = (int)Math.Round(xRet + midPoint.X);
            y = (int)Math.Round(yRet + midPoint.Y);
            return new Point(x,y);
        }

        /// <summary>
        /// Builds a right-pointing triangle inside the padded client area, then rotates each corner
        /// about the centre. For a 24 by 24 button with padding 1,1,1,3, the inner area is 22 by 20
        /// at (1, 1), the centre is (12, 11), and the corners before rotation are (6, 6), (17, 11)
        /// and (6, 16).
        /// </summary>
        private Point[] GetTrianglePoints()
        {
            var points = new Point[3];
            int x = ClientRectangle.X + Padding.Left;
            int y = ClientRectangle.Y + Padding.Top;
            int width = Width - Padding.Left - Padding.Right;
            int height = Height - Padding.Top - Padding.Bottom;
            var midPoint = new Point(x + width / 2, y + height / 2);
            int pointX = x + width / 4;
            int pointY = y + height / 4;
            points[0] = new Point(pointX, pointY);
            pointX = x + width * 3 / 4;
            pointY = y + height / 2;
            points[1] = new Point(pointX, pointY);
            pointX = x + width / 4;
            pointY = y + height * 3 / 4;
            points[2] = new Point(pointX, pointY);
            var newPoints = new Point[3];
            for (int i = 0; i < 3; i++)
            {
                newPoints[i] = RotatedPoint(points[i], midPoint);
            }
            return newPoints;
        }

        /// <summary>
        /// The triangle is filled first and then outlined, so the outline is drawn over the edge of
        /// the fill.
        /// </summary>
        private void DrawTriangle(PaintEventArgs e)
        {
            var points = GetTrianglePoints();
            using (var brush = new SolidBrush(WinformStyleHelper.TimepanelButtonTriangleColor))
            {
                e.Graphics.FillPolygon(brush, points);
            }
            using (var pen = new Pen(WinformStyleHelper.DarkGreyShadow.MiddleShadowColor(120),1))
            {
                e.Graphics.DrawPolygon(pen, points);
            }
        }

        private void OnPaint(object sender, PaintEventArgs e)
        {
            // Anti-aliasing smooths the slanted triangle edges, and the shadows are drawn first so
            // the triangle sits on top of them.
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            DrawShadows(e);
            DrawTriangle(e);
        }
    }
}
