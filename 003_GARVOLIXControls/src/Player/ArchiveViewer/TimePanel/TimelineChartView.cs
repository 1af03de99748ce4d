/*
 * Draws the time ruler: tick marks at whole minutes inside the shown window, thinned to a step
 * that leaves room for labels, plus the dates at both ends. CalculateShownTimes picks the tick
 * minutes and stores them by pixel in _shownTimes. DrawShownTimes then counts ticks of each
 * frequency type and uses those counts to choose which ticks get tall lines and time labels.
 * Left-button drags are turned into a duration and passed to Controller.MouseMove.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GARVOLIX.Controls.Player.ArchiveViewer.Base;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.TimePanel;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;

namespace GARVOLIX.Controls.Player.ArchiveViewer.TimePanel
{
    public class TimelineChartView : BaseTimeChartView<ITimelineChartController>, ITimelineChartView
    {
        #region Creation
        /// <summary>
        /// Ticks keyed by pixel column, so at most one marker is kept per column; filled in
        /// increasing time order.
        /// </summary>
        private readonly Dictionary<int, Marker> _shownTimes = new Dictionary<int, Marker>();

        public TimelineChartView(ITimelineChartController controller)
            : base(controller)
        {
            InitializeComponents();
        }


        private void InitializeComponents()
        {
            BackColor = WinformStyleHelper.LayoutPanelBackground;
            Margin = Padding.Empty;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Drops seconds and smaller parts, so a Start of 10:00:40 yields a first tick at 10:00,
        /// whose negative pixel is then skipped.
        /// </summary>
        private DateTime roundToMinutes(DateTime time)
        {
            return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, 0);
        }

        protected override void CalculateShownTimes()
        {
            _shownTimes.Clear();
            if(ShowedInterval != null)
            {
                // Rough label width in pixels, used to decide how sparse ticks must be.
                int textPixelLength = 12;

                TimeSpan currentTime = ShowedInterval.End - ShowedInterval.Start;
                // Despite their names these are pixel widths: pixels per hour, per half hour, per
                // ten minutes and per five minutes.
                double hoursCount = Width/currentTime.TotalHours;
                double halfHourWidth = hoursCount/2;
                double tenMinutesWidth = hoursCount/6;
                double fiveMinutesWidth = hoursCount/12;
                double multiplier = Width/currentTime.TotalMinutes;
                for(int i = 0; i <= Math.Round(currentTime.TotalMinutes); ++i)
                {
                    var dateTime = roundToMinutes(ShowedInterval.Start.AddMinutes(i));
                    var pos = (int) ((dateTime - ShowedInterval.Start).TotalMinutes*multiplier);
                    // Skips ticks on or beyond either edge and minutes that truncate to an already
                    // used pixel.
                    if(_shownTimes.ContainsKey(pos) || pos <= 0 || pos >= Width)
                        continue;

                    // Every minute gets a tick when a minute spans more than 6 pixels; otherwise
                    // the finest step wider than 12 pixels is used. With Width 600 over 2 hours a
                    // minute is 5 pixels and five minutes are 25, so ticks fall on minutes
                    // divisible by 5.
                    if (multiplier > textPixelLength / 2)
                    {
                        _shownTimes.Add(pos, new Marker(dateTime));
                    }
                    else if(fiveMinutesWidth > textPixelLength && dateTime.Minute%5 == 0)
                    {
                        _shownTimes.Add(pos, new Marker(dateTime));
                    }
                    else if(tenMinutesWidth > textPixelLength && dateTime.Minute % 10 == 0)
                    {
                        _shownTimes.Add(pos, new Marker(dateTime));
                    }
                    else if(halfHourWidth > textPixelLength && dateTime.Minute%30 == 0)
                    {
                        _shownTimes.Add(pos, new Marker(dateTime));
                    }
                    else if(hoursCount > textPixelLength && dateTime.Minute == 0)
                    {
                        _shownTimes.Add(pos, new Marker(dateTime));
                    }
                }
            }
            Invalidate();
        }

        protected override void OnMouseMove(object sender, MouseEventArgs e)
        {
            if(ShowedInterval == null)
                return;

            // As in the segment chart, dragging right gives a negative duration, and
            // LastMousePosition only advances once a nonzero duration has been sent.
            if(LastMousePosition != e.Location.X)
            {
                if(e.Button == MouseButtons.Left)
                {
                    double duration = ConvertWidthToDuration(LastMousePosition - e.Location.X);
                    if(!duration.Equals(0.0))
                    {
                        Controller.MouseMove(duration);
                        LastMousePosition = e.Location.X;
                    }
                }
            }
        }

        protected override void DrawShownTimes(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);

            if((_shownTimes != null) && (_shownTimes.Count > 0))
            {
                int hourMarkersCount = _shownTimes.Values.Count(marker => marker.Type == FrequencyType.Hour);
                int halfOfHourMarkersCount = _shownTimes.Values.Count(marker => marker.Type == FrequencyType.ForthOfHour);
                int tenMinuteMarkersCount = _shownTimes.Values.Count(marker => marker.Type == FrequencyType.TenMinutes);
                int fiveMinuteMarkersCount = _shownTimes.Values.Count(marker => marker.Type == FrequencyType.FiveMinutes);
                int minuteMarkersCount = _shownTimes.Values.Count(marker => marker.Type == FrequencyType.Minute);

                // The first and last ticks give the dates drawn at y 30; the right one is shifted
                // left by its measured width so it ends at the edge.
                var firstElemnt = _shownTimes.First();
                string value = firstElemnt.Value.Time.Date.ToString("dd.MM");
                e.Graphics.DrawString(
                    value,
                    DefaultFont,
                    new SolidBrush(Color.Black),
                    0,
                    30);

                var lastElement = _shownTimes.Last();
                value = lastElement.Value.Time.Date.ToString("dd.MM");
                var valueLength = TextRenderer.MeasureText(value, DefaultFont).Width;
                int xPos = Width - valueLength;
                e.Graphics.DrawString(
                    value,
                    DefaultFont,
                    new SolidBrush(Color.Black),
                    xPos,
                    30);
                foreach(var pair in _shownTimes)
                {
                    var marker = pair.Value;
                    int pos = pair.Key;
                    // Each tick starts at the marker's own height without a label; the checks
                    // below promote some to 15 pixels with a label, depending on which frequencies
                    // are present.
                    int height = marker.Height;

                    bool drawText = false;

                    const int bigHeight = 15;
                    
                    // An Hour tick is promoted if its hour is a multiple of 4 and Hour markers
                    // exist, a multiple of 2 and ForthOfHour markers exist, or whenever TenMinutes
                    // markers exist.
                    if ((marker.Type == FrequencyType.Hour) &&
                        ((hourMarkersCount > 0 && (marker.Time.Hour%4 == 0)) ||
                         (halfOfHourMarkersCount > 0 && (marker.Time.Hour%2 == 0)) ||
                         (tenMinuteMarkersCount > 0)))
                    {
                            height = bigHeight;
                            drawText = true;
                    }

                    // HalfOfHour ticks are promoted whenever FiveMinutes markers exist;
                    // ForthOfHour ticks only when there are 1 to 7 of them.
                    if((fiveMinuteMarkersCount > 0) && (marker.Type == FrequencyType.HalfOfHour))
                    {
                        height = bigHeight;
                        drawText = true;
                    }

                    if((fiveMinuteMarkersCount > 0) && (fiveMinuteMarkersCount < 8) && (marker.Type == FrequencyType.ForthOfHour))
                    {
                        height = bigHeight;
                        drawText = true;
                    }

                    // With 1 to 44 Minute ticks, ten- and five-minute ticks are promoted; with 1
                    // to 9, every tick gets a label.
                    if((minuteMarkersCount > 0) && (minuteMarkersCount < 45) &&
                        ((marker.Type == FrequencyType.TenMinutes) ||
                         (marker.Type == FrequencyType.FiveMinutes)))
                    {
                        height = bigHeight;
                        drawText = true;
                    }

                    if((minuteMarkersCount > 0) && (minuteMarkersCount < 10))
                    {
                        drawText = true;
                    }

                    e.Graphics.DrawLine(new Pen(marker.Color), pos, 0, pos, height);

                    int xTextPos = TextRenderer.MeasureText(marker.Label, DefaultFont).Width;
                    // A label is drawn only if the tick is right of 0 and its measured text ends
                    // before Width.
                    if((pos > 0) && (pos + xTextPos < Width))
                    {
                        if(drawText)
                            e.Graphics.DrawString(
                                marker.Label,
                                DefaultFont,
                                new SolidBrush(Color.Black),
                                pos,
                                15);
                    }
                }
            }
        }

        #endregion

        #region ITimelineChartView member
        public void SetShowedInterval(ITimeInterval timeInterval)
        {
            ShowedInterval = timeInterval;
            CalculateShownTimes();
        }

        /// <summary>
        /// Without ticks the date labels vanish too, since DrawShownTimes needs at least one tick;
        /// the ruler stays empty until SetShowedInterval recalculates.
        /// </summary>
        public void Clear()
        {
            _shownTimes.Clear();
            Invalidate();
        }
        #endregion
    }
}
