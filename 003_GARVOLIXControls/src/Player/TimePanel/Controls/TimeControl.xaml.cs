/*
 * Hosts one chart per cell for a video timeline panel and keeps those charts in step with their
 * view models. On load it collects the generated ChartControl for each ChartControlViewModel,
 * subscribes to their period changes, makes the last chart the main diagram whose X axis labels
 * follow the view model, and sets today as the origin. Outside callers address cells by 1-based
 * number, which is mapped to the 0-based view model list. A click on a playing chart is sent back
 * through Mediator as a seek. Each chart keeps series 0 as a transparent baseline and appends
 * period series after it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Controls.Utils;
using GARVOLIX.Controls.Player.TimePanel.TimePanelViewModels;
using GARVOLIX.Utils.VisualHelpers;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.Controls.Player.TimePanel.Controls
{
    /// <summary>
    /// Логика взаимодействия для TimeControl.xaml
    /// </summary>
    public partial class TimeControl : IMainWindowControl, ITimeControl, IMainWindowMediator
    {
        /// <summary>
        /// Set from outside through Mediator; it stays null until assigned, and
        /// Chart_OnMouseLeftButtonUp calls through it.
        /// </summary>
        private IMainWindowMediator _mediator;
        private readonly TimeControlViewModel _timeControlViewModel;
        /// <summary>
        /// Reused on every mouse move so that only its X and Y change before it is handed to the
        /// popup as its placement rectangle.
        /// </summary>
        private Rect _popupRect = new Rect(0, 0, 0, 0);

        private ChartControl _mainChartControl;
        private XYDiagram2D _mainDiagram;
        /// <summary>
        /// Filled in TimeControl_OnLoaded in ChartControlViewModels order.
        /// chartVm_TimePeriodsChanged indexes it by CellNumber, so that order must match CellNumber
        /// starting at 0.
        /// </summary>
        private readonly List<ChartControl> _chartControls;
        /// <summary>
        /// Set to the last diagram point under the mouse, or null when the mouse is off the axis or
        /// has left the chart; Chart_OnZoom reads it to centre a zoom-in.
        /// </summary>
        private DiagramCoordinates _currentMousePosition;

        /// <summary>
        ///     Инициализирует новый экземпляр
        ///     <see cref="TimeControl" />
        ///     класса.
        /// </summary>
        public TimeControl()
        {
            InitializeComponent();
            _timeControlViewModel = new TimeControlViewModel();
            _chartControls = new List<ChartControl>();
            DataContext = _timeControlViewModel;
        }

        /// <summary>
        ///     Инициализирует диаграмму главной оси
        /// </summary>
        private void InitializeMainChart()
        {
            // Must run after _chartControls is filled, because the main chart is taken as the last
            // collected chart.
            _timeControlViewModel.SetMainPanel();
            _timeControlViewModel.PropertyChanged += _timeControlViewModel_PropertyChanged;

            _mainChartControl = _chartControls.Last();
            _mainChartControl.Height = 87;
            _mainChartControl.Padding = new Thickness(26, 4, 2, 0);
            _mainChartControl.Legend.Margin = new Thickness(0, 5, -17, 35);
            _mainDiagram = (XYDiagram2D) _mainChartControl.Diagram;
        }

        /// <summary>
        ///     Обработчик события при изменении свойств TimeControlViewModel
        /// </summary>
        private void _timeControlViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change to Labels replaces the main X axis custom labels wholesale rather than
            // merging them.
            if (e.PropertyName == "Labels")
            {
                _mainDiagram.AxisX.CustomLabels.Clear();
                _mainDiagram.AxisX.CustomLabels.AddRange(_timeControlViewModel.Labels);
            }
        }

        /// <summary>
        ///     Обработчик левого клика мыши по графику таймлайна
        /// </summary>
        private void Chart_OnMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var chart = (ChartControl) sender;
            var chartViewModel = chart.DataContext as ChartControlViewModel;
            // Clicks are ignored until AddFileVideo has marked this cell as playing, and
            // ClearTimeLine resets that flag.
            if (!chartViewModel.IsPlayingVideo)
            {
                //если сейчас ни одно видео не проигрывается, выходим
                return;
            }

            Point position = e.GetPosition(chart);
            var diagram = (XYDiagram2D) chart.Diagram;
            DiagramCoordinates coordinates = diagram.PointToDiagram(position);
            // A null AxisX means the click landed outside the plotted area, so no seek is sent.
            if (coordinates.AxisX != null)
            {
                // CellNumber is 0-based in the view model, but mediator calls take 1-based cell
                // numbers, hence the + 1.
                Mediator.AddFileVideo(chartViewModel.CellNumber + 1, coordinates.DateTimeArgument, true);
            }
        }

        private void TimeControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            foreach (ChartControlViewModel chartVm in _timeControlViewModel.ChartControlViewModels)
            {
                // The container is looked up by CellNumber, so the chart found belongs to that
                // cell's item.
                var iContainer = IcCharts.ItemContainerGenerator.ContainerFromIndex(chartVm.CellNumber) as ContentPresenter;
                _chartControls.Add(iContainer.FindVisualChild<ChartControl>());
                chartVm.TimePeriodsChanged += chartVm_TimePeriodsChanged;
            }
            // Order matters: InitializeMainChart needs the collected charts, and SetOriginDate
            // uses _mainDiagram, which InitializeMainChart assigns.
            InitializeMainChart();
            SetOriginDate(DateTime.Today);
        }

        private void chartVm_TimePeriodsChanged(object sender, ChartControlEventArgs e)
        {
            var chartVm = (ChartControlViewModel) sender;
            ChartControl chart = _chartControls[chartVm.CellNumber];
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Add appends the new period series after the baseline held in slot 0.
                chart.Diagram.Series.AddRange(e.LineSeries);
            }

            // Reset removes every series except index 0, the baseline from RefreshChartsBaseLine,
            // and e.LineSeries is not used. Walking down from the end keeps the lower indexes
            // stable; for example, with 3 series it removes index 2, then index 1.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                int count = chart.Diagram.Series.Count;
                if (count > 1)
                {
                    for (int i = count - 1; i > 0; i--)
                    {
                        chart.Diagram.Series.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        ///     Обработчик события, когда мышка внутри диаграммы
        /// </summary>
        private void Chart_OnMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var chart = (ChartControl) sender;
            Point point = e.GetPosition(chart);
            // The popup is placed in screen coordinates, so the chart-relative point is converted
            // first.
            Point screenPoint = chart.PointToScreen(point);
            _popupRect.X = screenPoint.X;
            _popupRect.Y = screenPoint.Y;

            var diagram = (XYDiagram2D) chart.Diagram;
            DiagramCoordinates coordinates = diagram.PointToDiagram(point);

            //видимо мы вышли за границы края таймлайна
            if (coordinates.AxisX == null)
            {
                CurrentTimePopup.IsOpen = false;
                _currentMousePosition = null;
                return;
            }

            _currentMousePosition = coordinates;
            CurrentTimePopup.IsOpen = true;
            CurrentTimePopup.PlacementRectangle = _popupRect;
            // Only the time of day is shown, not the date.
            CurrentTimeTextBlock.Text = _currentMousePosition.DateTimeArgument.ToString("HH:mm:ss");
        }

        private void Chart_OnMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            CurrentTimePopup.IsOpen = false;
            _currentMousePosition = null;
        }

        private void Chart_OnZoom(object sender, XYDiagram2DZoomEventArgs e)
        {
            // Zooming out only rebuilds the labels, and no scroll is applied.
            if (e.Type == XYDiagram2DZoomEventType.ZoomOut)
            {
                _timeControlViewModel.RefreshLabels();
                return;
            }


            if (_currentMousePosition != null)
            {
                // The mouse argument is turned into a fraction of the whole interval: an argument
                // of 30 over an interval of 120 gives 0.25, which is passed to ScrollAxisXTo.
                double scrollOffsetValue = (_currentMousePosition.NumericalArgument) /
                                           _timeControlViewModel.WholeIntervalInternal;
                //скроллим как и зумим вокруг текущего положения мыши
                _mainDiagram.ScrollAxisXTo(scrollOffsetValue);
            }
        }

        private void Chart_OnScroll(object sender, XYDiagram2DScrollEventArgs e)
        {
            _timeControlViewModel.RefreshLabels();
        }

        private double ConvertToInt(DateTime date)
        {
            return date.TimeOfDay.TotalSeconds;
        }

        public IMainWindowMediator Mediator
        {
            get { return _mediator; }
            set { _mediator = value; }
        }

        /// <summary>
        ///     Добавляет таймлинию для видеофайла в "таймлинии true"
        /// </summary>
        public void BuildTimeLine(BuildingTimelineInformation info)
        {
            if (info == null)
            {
                return;
            }

            ChartControlViewModel chartControlViewModel = _timeControlViewModel.ChartControlViewModels[info.CellNumber - 1];
            chartControlViewModel.BuildTimeLine(info);
        }

        /// <summary>
        ///     Устанавливает положение указателя
        /// </summary>
        /// <param name="number">Номер ячейки</param>
        /// <param name="time">текущее время</param>
        public void AddFileVideo(int number, DateTime time)
        {
            // Marking the cell as playing is what enables click-to-seek on its chart and lets
            // SetTimeVideo move its indicator.
            ChartControlViewModel chartControlViewModel = _timeControlViewModel.ChartControlViewModels[number - 1];
            chartControlViewModel.IndicatorTime = time;
            chartControlViewModel.IsPlayingVideo = true;
        }

        /// <summary>
        ///     Устанавливает положение указателя, если сейчас видеопоток не стоит на паузе
        /// </summary>
        /// <param name="number">Номер ячейки</param>
        /// <param name="time">текущее время</param>
        public void SetTimeVideo(int number, DateTime time)
        {
            ChartControlViewModel chartControlViewModel = _timeControlViewModel.ChartControlViewModels[number - 1];
            // While the cell is not playing, incoming times are dropped, so the indicator stays
            // where it was.
            if (chartControlViewModel.IsPlayingVideo)
            {
                chartControlViewModel.IndicatorTime = time;
            }
        }

        public void SetChannel(int number, bool has)
        {
            
        }

        /// <summary>
        ///     Очищает таймлинию
        /// </summary>
        public void ClearTimeLine(int cellNumber)
        {
            // Clearing IsPlayingVideo also stops clicks on this chart from seeking.
            ChartControlViewModel chartControlViewModel = _timeControlViewModel.ChartControlViewModels[cellNumber - 1];
            chartControlViewModel.IsPlayingVideo = false;
            chartControlViewModel.ClearTimePeriods();
            chartControlViewModel.BuildingTimelineInformation = null;
        }

        public void Drop(List<ViewModels.TreeViewControl.TreeBuilding.NodeViewData> nodes, int cellNumber = -1)
        {
        }

        public void AddFileVideo(int number, DateTime time, bool needSetPosition = false)
        {
        }

        public void RefreshBuildTimeLine(DateTime dateTime)
        {
            // Each cell rebuilds from its own stored state, and the dateTime argument is not read.
            foreach (var chartControlViewModel in _timeControlViewModel.ChartControlViewModels)
            {
                chartControlViewModel.RefreshBuildTimeLine();
            }
        }

        public void SetOriginDate(DateTime date)
        {
            // Setting the same origin again is a no-op, so existing timelines are not cleared.
            if (_timeControlViewModel.OriginDate == date)
            {
                return;
            }

            // Cells 1 through 4 are cleared before the origin moves, so old periods are not drawn
            // against the new day.
            for (int i = 1; i <= 4; i++)
            {
                ClearTimeLine(i);
            }

            _timeControlViewModel.OriginDate = date;
            RefreshChartsBaseLine();
            // Zooms out at both ends of the interval, 0 and WholeIntervalInternal, before the
            // labels are rebuilt for the new range.
            _mainDiagram.ZoomOut(new Point(0, 0));
            _mainDiagram.ZoomOut(new Point(_timeControlViewModel.WholeIntervalInternal, 0));
            _timeControlViewModel.RefreshLabels();
        }

        private void RefreshChartsBaseLine()
        {
            DateTime origin = _timeControlViewModel.OriginDate;
            LineSeries2D dayLineSeries2D;
            foreach (ChartControl chartControl in _chartControls)
            {
                // A transparent series from the origin to origin.NewDate(MaxViewInterval) at a
                // constant value of 1. Its DisplayName is the 1-based cell number. It replaces
                // slot 0 in each chart, which the Reset handling never removes.
                dayLineSeries2D = new LineSeries2D
                {
                    DisplayName =
                        (1 + ((ChartControlViewModel) ((FrameworkElement) chartControl).DataContext).CellNumber).ToString(),
                    Brush = new SolidColorBrush(Colors.Transparent)
                };
                dayLineSeries2D.Points.Add(new SeriesPoint(origin, 1));
                dayLineSeries2D.Points.Add(new SeriesPoint(origin.NewDate(TimeControlViewModel.MaxViewInterval), 1));
                chartControl.Diagram.Series[0] = dayLineSeries2D;
            }
        }
    }
}
