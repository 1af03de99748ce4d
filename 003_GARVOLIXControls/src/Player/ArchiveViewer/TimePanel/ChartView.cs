/*
 * Draws archive segments as filled bars across the visible time window, with a red vertical line
 * at the current playback position, and turns mouse input into controller calls. Time and pixels
 * are linked by a pixels-per-minute factor derived from Width and ShowedInterval. Each public
 * setter stores its input and calls CalculateShownTimes, which rebuilds the cached bars and line
 * points and invalidates; DrawShownTimes only paints that cache. A left drag sends whole-minute
 * shifts to Controller.MouseMove, a left click without a drag sends the clicked time to
 * Controller.SetCurrentPosition, and hovering shows the time under the cursor in a tooltip.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GARVOLIX.Controls.Player.ArchiveViewer.Base;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.TimePanel;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;

namespace GARVOLIX.Controls.Player.ArchiveViewer.TimePanel
{
    public class ChartView : BaseTimeChartView<IChartController>, IChartView
    {
        #region Creation

        /// <summary>
        /// Segment bars in pixel coordinates, rebuilt by each CalculateShownTimes call and painted
        /// as they are.
        /// </summary>
        private readonly List<Rectangle> _rectangles = new List<Rectangle>();

        public ChartView(IChartController controller)
            : base(controller)
        {
            InitializeComponent();
            MouseLeave += OnMouseLeave;
            MouseUp += OnMouseUp;
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            _positionToolTip = new System.Windows.Forms.ToolTip(components);

            SuspendLayout();

            Margin = new Padding(0, 3, 0, 3);

            _positionToolTip.AutoPopDelay = 5000;
            _positionToolTip.InitialDelay = 500;
            _positionToolTip.ReshowDelay = 1000;
            _positionToolTip.UseAnimation = false;
            _positionToolTip.UseFading = false;
            ResumeLayout(false);
        }


        #endregion


        #region Members

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Top and bottom inset of each bar; with Height 30 a bar spans y 3 to 27, a height of 24.
        /// </summary>
        private readonly int _rectangleMarging = 3;
        private ToolTip _positionToolTip;
        private Point _currentPositionEndPoint = Point.Empty;
        private Point _currentPositionStartPoint = Point.Empty;
        /// <summary>
        /// Point where the tooltip was last shown, compared on each move so the tooltip is only
        /// re-shown when it would actually move.
        /// </summary>
        private Point _lastToolTipPosition;
        private DateTime _currentPosition;
        /// <summary>
        /// Kept by reference from SetSegmentsAndPosition and null until then; while it is null the
        /// three Convert methods return 0 or DateTime.MinValue and the mouse handlers return early.
        /// </summary>
        private List<ITimeInterval> _segments;

        /// <summary>
        /// Set once a drag has sent a shift, so the mouse-up that ends the drag is not also treated
        /// as a click.
        /// </summary>
        private bool _mouseMove;

        #endregion

        #region Methods

        /// <summary>
        /// Pixels per minute of the shown window: Width 600 over a 60-minute window gives 10, so a
        /// time 12.5 minutes after Start maps to pixel 125. Zero when no window is set.
        /// </summary>
        private double Multiplier {
            get
            {
                if(ShowedInterval != null)
                    return Width / (ShowedInterval.End - ShowedInterval.Start).TotalMinutes;
                return 0;
            }
        }


        /// <summary>
        /// Clips a segment's pixel span to the window's pixels, editing start and end in place;
        /// returns false, so no bar is drawn, when the span lies wholly left of the window or
        /// begins at or after its right edge.
        /// </summary>
        private bool CheckPositionInWorkingInterval(ref int start, ref int end)
        {
            int showedIntervalStart = ConvertPositionToPixel(ShowedInterval.Start);
            int showedIntervalEnd = ConvertPositionToPixel(ShowedInterval.End);

            if(start <= showedIntervalStart)
            {
                if(end <= showedIntervalStart)
                {
                    return false;
                }
                start = showedIntervalStart;
                if(end >= showedIntervalEnd)
                {
                    end = showedIntervalEnd;
                }
                return true;
            }
            if(start >= showedIntervalEnd)
            {
                return false;
            }
            if(end >= showedIntervalEnd)
            {
                end = showedIntervalEnd;
            }
            return true;
        }

        private int ConvertPositionToPixel(DateTime position)
        {
            if(_segments == null)
            {
                return 0;
            }

            // The cast truncates toward zero, so fractions of a pixel are dropped and times before
            // ShowedInterval.Start give negative pixels.
            double pixels = Multiplier * (position - ShowedInterval.Start).TotalMinutes;
            return (int) pixels;
        }

        private DateTime ConvertPixelToPosition(int position)
        {
            if(_segments != null)
            {
                double minutes = position / Multiplier;

                return ShowedInterval.Start.AddMinutes(minutes);
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Converts a pixel distance to whole minutes by truncation; at 10 pixels per minute a
        /// 14-pixel drag gives 1 and a 9-pixel drag gives 0.
        /// </summary>
        private long ConvertLengthToDuration(int width)
        {
            if(_segments != null)
            {
                TimeSpan interval = ShowedInterval.End - ShowedInterval.Start;
                double multiplier = Width / interval.TotalMinutes;
                return (long) (width / multiplier);
            }
            return 0;
        }

        protected override void CalculateShownTimes()
        {
            if(_segments == null || ShowedInterval == null)
                return;
            _rectangles.Clear();

            // When the current time lies outside the window the line is moved one pixel past that
            // edge (Start maps to pixel 0, so -1 on the left), which the 0..Width check in
            // DrawShownTimes then skips.
            int timePos = ConvertPositionToPixel(_currentPosition);
            int left = ConvertPositionToPixel(ShowedInterval.Start);
            if(timePos < left)
                timePos = left - 1;

            int right = ConvertPositionToPixel(ShowedInterval.End);
            if(timePos > right)
                timePos = right + 1;

            _currentPositionStartPoint.X = _currentPositionEndPoint.X = timePos;
            _currentPositionStartPoint.Y = 0;
            _currentPositionEndPoint.Y = Height;

            foreach(ITimeInterval segment in _segments)
            {
                int start = ConvertPositionToPixel(segment.Start);
                int end = ConvertPositionToPixel(segment.End);
                if(CheckPositionInWorkingInterval(ref start, ref end))
                {
                    int width = end - start;
                    // Zero-width spans get width 1 so very short segments stay visible.
                    _rectangles.Add(new Rectangle(start, _rectangleMarging, (width == 0 ? 1 : width), Height - 2 * _rectangleMarging));
                }
            }
            Invalidate();
        }

        protected override void OnMouseMove(object sender, MouseEventArgs e)
        {
            if(_segments == null)
                return;

            Point mousePosition = e.Location;

            // The drag difference is last X minus current X, so dragging right yields a negative
            // duration.
            if(LastMousePosition != mousePosition.X)
            {
                if(e.Button == MouseButtons.Left)
                {
                    Cursor = Cursors.Hand;
                    long duration = ConvertLengthToDuration(LastMousePosition - mousePosition.X);

                    // LastMousePosition moves only after a nonzero whole-minute shift is sent, so
                    // small moves add up until they reach a minute instead of being lost.
                    if(duration != 0)
                    {
                        _mouseMove = true;
                        Controller.MouseMove(duration);
                        LastMousePosition = mousePosition.X;
                    }
                }
            }
            if(mousePosition.X >= 0 && mousePosition.X <= Width)
            {
                var toolTipPos = new Point(mousePosition.X, mousePosition.Y);
                const int offset = 15;
                toolTipPos.Offset(offset, offset);

                if(!toolTipPos.Equals(_lastToolTipPosition))
                {
                    // The text comes from the unshifted X, so it names the time under the cursor,
                    // not under the offset tooltip.
                    _positionToolTip.RemoveAll();
                    DateTime dateTime = ConvertPixelToPosition(mousePosition.X);
                    string pos = dateTime.ToString("G");
                    _positionToolTip.Show(pos, this, toolTipPos);
                    _lastToolTipPosition = toolTipPos;
                }
            }
            else
            {
                _positionToolTip.Hide(this);
            }
        }

        protected override void DrawShownTimes(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            if(_rectangles.Count != 0)
            {
                e.Graphics.FillRectangles(new SolidBrush(WinformStyleHelper.TimepanelRectangleColor), _rectangles.ToArray());
            }
            if(_currentPositionStartPoint.X >= 0 && _currentPositionStartPoint.X <= Width)
            {
                e.Graphics.DrawLine(new Pen(Color.Red), _currentPositionStartPoint, _currentPositionEndPoint);
            }
        }

        private void OnMouseLeave(object sender, EventArgs e)
        {
            if(_segments == null)
                return;
            _positionToolTip.Hide(this);
        }

        

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            Cursor = DefaultCursor;
            // Only a left release with no drag since the last release moves playback to the
            // clicked time; the flag is reset after every release for the next gesture.
            if (e.Button == MouseButtons.Left && !_mouseMove)
            {
                DateTime time = ConvertPixelToPosition(e.Location.X);
                if (Controller != null)
                {
                    Controller.SetCurrentPosition(time);
                }
            }
            _mouseMove = false;
        }


        #endregion

        

        #region IChartView Members



        public void SetCurrentPosition(DateTime currentPosition)
        {
            _currentPosition = currentPosition;
            CalculateShownTimes();
        }

        /// <summary>
        /// The list is stored, not copied, so Clear later empties the caller's list as well.
        /// </summary>
        public void SetSegmentsAndPosition(List<ITimeInterval> segments, DateTime currentPosition)
        {
            _segments = segments;
            _currentPosition = currentPosition;
            CalculateShownTimes();
        }

        public void SetShowedInterval(ITimeInterval timeInterval)
        {
            ShowedInterval = timeInterval;
            CalculateShownTimes();
        }

        /// <summary>
        /// With segments null again, conversions and mouse handlers stay inert until
        /// SetSegmentsAndPosition is called.
        /// </summary>
        public void Clear()
        {
            if(_segments != null)
            {
                _segments.Clear();
                _segments = null;
            }
            if(_rectangles != null)
            {
                _rectangles.Clear();
            }
            _currentPositionStartPoint = Point.Empty;
            _currentPositionEndPoint = Point.Empty;
            _currentPosition = DateTime.MinValue;
            Invalidate();
        }

        #endregion
    }
}
