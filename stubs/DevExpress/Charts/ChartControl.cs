// Stand-in for the DevExpress chart types the archive time line of part 003 (TimeControl,
// ChartControlEventArgs) uses: ChartControl with its Legend and Diagram, XYDiagram2D (AxisX,
// Series, EnableAxisXNavigation, Zoom and Scroll events, PointToDiagram, ScrollAxisXTo, ZoomOut),
// AxisX2D with CustomLabels, LineSeries2D with SeriesPoints, and DiagramCoordinates. Plain WPF:
// the diagram keeps a visible range of the time axis inside the whole range of its series'
// points, maps control points to axis arguments within the chart's padded area, and zooms (mouse
// wheel, when axis navigation is on) and scrolls that range.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DevExpress.Xpf.Charts
{
    /// <summary>
    /// How a series reads its arguments.
    /// </summary>
    public enum ScaleType
    {
        DateTime
    }

    public enum XYDiagram2DZoomEventType
    {
        ZoomIn,
        ZoomOut
    }

    public delegate void XYDiagram2DZoomEventHandler(object sender, XYDiagram2DZoomEventArgs e);

    public delegate void XYDiagram2DScrollEventHandler(object sender, XYDiagram2DScrollEventArgs e);

    public class XYDiagram2DZoomEventArgs : EventArgs
    {
        public XYDiagram2DZoomEventArgs(XYDiagram2DZoomEventType type)
        {
            Type = type;
        }

        public XYDiagram2DZoomEventType Type { get; private set; }
    }

    public class XYDiagram2DScrollEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A point of a series: an argument on the time axis and a value.
    /// </summary>
    public class SeriesPoint
    {
        public SeriesPoint(DateTime argument, double value)
        {
            DateTimeArgument = argument;
            Value = value;
        }

        public DateTime DateTimeArgument { get; private set; }

        public double Value { get; private set; }
    }

    /// <summary>
    /// A collection that can take several items at once.
    /// </summary>
    public class ChartElementCollection<T> : ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
                return;
            foreach (T item in items.ToList())
                Add(item);
        }
    }

    /// <summary>
    /// A series drawn as a line through its points.
    /// </summary>
    public class LineSeries2D : DependencyObject
    {
        private readonly ChartElementCollection<SeriesPoint> _points = new ChartElementCollection<SeriesPoint>();

        public LineSeries2D()
        {
            ArgumentScaleType = ScaleType.DateTime;
        }

        public string DisplayName { get; set; }

        public Brush Brush { get; set; }

        public ScaleType ArgumentScaleType { get; set; }

        public ChartElementCollection<SeriesPoint> Points
        {
            get { return _points; }
        }
    }

    /// <summary>
    /// A label put at a given argument of an axis.
    /// </summary>
    public class CustomAxisLabel
    {
        public object Value { get; set; }

        public object Content { get; set; }
    }

    /// <summary>
    /// The horizontal (argument) axis of a 2D diagram.
    /// </summary>
    public class AxisX2D : DependencyObject
    {
        private readonly ChartElementCollection<CustomAxisLabel> _customLabels = new ChartElementCollection<CustomAxisLabel>();

        /// <summary>
        /// Labels shown at chosen arguments instead of the generated ones.
        /// </summary>
        public ChartElementCollection<CustomAxisLabel> CustomLabels
        {
            get { return _customLabels; }
        }
    }

    /// <summary>
    /// Where a point of the chart falls on the diagram's axes. AxisX is null for a point outside
    /// the diagram's area.
    /// </summary>
    public class DiagramCoordinates
    {
        internal DiagramCoordinates(AxisX2D axisX, DateTime dateTimeArgument, double numericalArgument)
        {
            AxisX = axisX;
            DateTimeArgument = dateTimeArgument;
            NumericalArgument = numericalArgument;
        }

        public AxisX2D AxisX { get; private set; }

        public DateTime DateTimeArgument { get; private set; }

        /// <summary>
        /// The argument as seconds from the start of the axis's whole range.
        /// </summary>
        public double NumericalArgument { get; private set; }
    }

    /// <summary>
    /// The plot area of a chart and the series it shows.
    /// </summary>
    public abstract class Diagram : DependencyObject
    {
        private readonly ChartElementCollection<LineSeries2D> _series = new ChartElementCollection<LineSeries2D>();

        public ChartElementCollection<LineSeries2D> Series
        {
            get { return _series; }
        }

        /// <summary>
        /// The chart that shows this diagram.
        /// </summary>
        internal ChartControl Owner { get; set; }
    }

    public class XYDiagram2D : Diagram
    {
        /// <summary>
        /// The smallest visible range a zoom-in reaches, in seconds.
        /// </summary>
        private const double MinimumVisibleSeconds = 1;

        private double _visibleStart;
        private double _visibleLength = double.NaN;

        public XYDiagram2D()
        {
            AxisX = new AxisX2D();
        }

        public AxisX2D AxisX { get; set; }

        /// <summary>
        /// Whether the mouse wheel zooms the argument axis.
        /// </summary>
        public bool EnableAxisXNavigation { get; set; }

        public event XYDiagram2DZoomEventHandler Zoom;

        public event XYDiagram2DScrollEventHandler Scroll;

        /// <summary>
        /// Maps a point of the chart control to the argument under it.
        /// </summary>
        public DiagramCoordinates PointToDiagram(Point point)
        {
            Rect plot = PlotArea();
            double wholeLength;
            DateTime wholeStart;
            if (plot.Width <= 0 || !TryGetWholeRange(out wholeStart, out wholeLength) || !plot.Contains(point))
                return new DiagramCoordinates(null, default(DateTime), double.NaN);

            double start, length;
            GetVisibleRange(wholeLength, out start, out length);
            double seconds = start + (point.X - plot.Left) / plot.Width * length;
            return new DiagramCoordinates(AxisX, wholeStart.AddSeconds(seconds), seconds);
        }

        /// <summary>
        /// Scrolls the visible range so that it is centred on the given fraction (0 to 1) of the
        /// whole axis, keeping its length.
        /// </summary>
        public void ScrollAxisXTo(double position)
        {
            DateTime wholeStart;
            double wholeLength;
            if (!TryGetWholeRange(out wholeStart, out wholeLength))
                return;

            double start, length;
            GetVisibleRange(wholeLength, out start, out length);
            SetVisibleRange(position * wholeLength - length / 2, length, wholeLength);

            XYDiagram2DScrollEventHandler handler = Scroll;
            if (handler != null)
                handler(this, new XYDiagram2DScrollEventArgs());
        }

        /// <summary>
        /// Doubles the visible range around the given point of the chart control, up to the
        /// whole axis.
        /// </summary>
        public void ZoomOut(Point point)
        {
            ZoomAt(2, point);
        }

        /// <summary>
        /// Scales the visible range by the factor around the argument under the point, which keeps
        /// its place on screen; raises Zoom.
        /// </summary>
        internal void ZoomAt(double factor, Point point)
        {
            DateTime wholeStart;
            double wholeLength;
            if (!TryGetWholeRange(out wholeStart, out wholeLength))
                return;

            Rect plot = PlotArea();
            double fraction = plot.Width > 0 ? (point.X - plot.Left) / plot.Width : 0.5;
            fraction = Math.Max(0, Math.Min(1, fraction));

            double start, length;
            GetVisibleRange(wholeLength, out start, out length);
            double anchor = start + fraction * length;
            double newLength = Math.Max(Math.Min(MinimumVisibleSeconds, wholeLength), Math.Min(wholeLength, length * factor));
            SetVisibleRange(anchor - fraction * newLength, newLength, wholeLength);

            XYDiagram2DZoomEventHandler handler = Zoom;
            if (handler != null)
                handler(this, new XYDiagram2DZoomEventArgs(factor < 1 ? XYDiagram2DZoomEventType.ZoomIn : XYDiagram2DZoomEventType.ZoomOut));
        }

        private Rect PlotArea()
        {
            if (Owner == null)
                return Rect.Empty;
            Thickness padding = Owner.Padding;
            double width = Owner.ActualWidth - padding.Left - padding.Right;
            double height = Owner.ActualHeight - padding.Top - padding.Bottom;
            if (width <= 0 || height <= 0)
                return Rect.Empty;
            return new Rect(padding.Left, padding.Top, width, height);
        }

        /// <summary>
        /// The span of all series points' arguments; false when there are no points.
        /// </summary>
        private bool TryGetWholeRange(out DateTime start, out double lengthSeconds)
        {
            List<DateTime> arguments = Series.SelectMany(s => s.Points).Select(p => p.DateTimeArgument).ToList();
            if (arguments.Count == 0)
            {
                start = default(DateTime);
                lengthSeconds = 0;
                return false;
            }
            start = arguments.Min();
            lengthSeconds = (arguments.Max() - start).TotalSeconds;
            return true;
        }

        private void GetVisibleRange(double wholeLength, out double start, out double length)
        {
            if (double.IsNaN(_visibleLength) || _visibleLength >= wholeLength)
            {
                start = 0;
                length = wholeLength;
                return;
            }
            length = _visibleLength;
            start = Math.Max(0, Math.Min(wholeLength - length, _visibleStart));
        }

        private void SetVisibleRange(double start, double length, double wholeLength)
        {
            if (length >= wholeLength)
            {
                _visibleStart = 0;
                _visibleLength = double.NaN;
                return;
            }
            _visibleLength = length;
            _visibleStart = Math.Max(0, Math.Min(wholeLength - length, start));
        }
    }

    /// <summary>
    /// The chart's legend.
    /// </summary>
    public class Legend : Control
    {
    }

    public class ChartControl : Control
    {
        public static readonly DependencyProperty DiagramProperty =
            DependencyProperty.Register("Diagram", typeof(Diagram), typeof(ChartControl),
                                        new PropertyMetadata(null, OnDiagramChanged));

        public static readonly DependencyProperty LegendProperty =
            DependencyProperty.Register("Legend", typeof(Legend), typeof(ChartControl), new PropertyMetadata(null));

        public Diagram Diagram
        {
            get { return (Diagram)GetValue(DiagramProperty); }
            set { SetValue(DiagramProperty, value); }
        }

        public Legend Legend
        {
            get { return (Legend)GetValue(LegendProperty); }
            set { SetValue(LegendProperty, value); }
        }

        /// <summary>
        /// With axis navigation on, the wheel zooms in (away from the user) or out around the
        /// mouse.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            var diagram = Diagram as XYDiagram2D;
            if (e.Handled || diagram == null || !diagram.EnableAxisXNavigation || e.Delta == 0)
                return;

            diagram.ZoomAt(e.Delta > 0 ? 0.5 : 2, e.GetPosition(this));
            e.Handled = true;
        }

        private static void OnDiagramChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var chart = (ChartControl)d;
            var oldDiagram = e.OldValue as Diagram;
            if (oldDiagram != null && oldDiagram.Owner == chart)
                oldDiagram.Owner = null;
            var newDiagram = e.NewValue as Diagram;
            if (newDiagram != null)
                newDiagram.Owner = chart;
        }
    }
}
