/*
 * Shows a horizontal scroll bar whose draggable thumb stands for the shown time window inside the
 * controller's full initial interval. CalculateShownTimes sizes and places the thumb in proportion
 * to the two intervals whenever SetShowedInterval is called. Drags on the thumb are converted to a
 * duration and sent to Controller.MouseMove. Nothing is painted besides the background and the
 * thumb.
 */
using System;
using System.Windows.Forms;
using GARVOLIX.Controls.Player.ArchiveViewer.Base;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Player.ArchiveViewer.TimePanel;
using GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces;

namespace GARVOLIX.Controls.Player.ArchiveViewer.TimePanel
{
    public class ScrollBarView : BaseTimeChartView<IScrollBarController>, IScrollBarView
    {
        #region Creation
        private Button _scrollButton;

        public ScrollBarView(IScrollBarController controller)
            : base(controller)
        {
            InitializeComponents();
        }


        private void InitializeComponents()
        {
            BackColor = WinformStyleHelper.LayoutPanelBackground;
            Margin = Padding.Empty;
            // Removes any OnMouseMove subscription on the bar itself, so the handler runs only for
            // the thumb's events wired in CreateScrollButton, where the sender is a Button.
            MouseMove -= OnMouseMove;
            _scrollButton = CreateScrollButton();
            Controls.Add(_scrollButton);
        }

        private Button CreateScrollButton()
        {
            var scrollButton = new ScrollButton
                                   {
                                       AutoSizeMode = AutoSizeMode.GrowAndShrink,
                                       FlatStyle = FlatStyle.Flat,
                                       BackColor = WinformStyleHelper.ColorEmptyCell,
                                       MinimumSize = new System.Drawing.Size(20, 10),
                                       Size = MinimumSize
                                   };
            scrollButton.MouseDown += OnMouseDown;
            scrollButton.MouseMove += OnMouseMove;
            return scrollButton;
        }

        #endregion

        #region Methods

        protected override void CalculateShownTimes()
        {
            if(ShowedInterval == null || Controller.InitialTimeInterval == null)
                return;

            double completIntervalWidth = (Controller.InitialTimeInterval.End -
                                           Controller.InitialTimeInterval.Start).TotalMinutes;
            double showedIntervalWidht = (ShowedInterval.End - ShowedInterval.Start).TotalMinutes;
            // Thumb width and left are the window's length and offset as fractions of the full
            // interval times Width: with a 1440-minute interval, a 120-minute window starting 360
            // minutes in and Width 720, the thumb is 60 pixels wide at left 180.
            _scrollButton.Width = (int) (showedIntervalWidht/completIntervalWidth*Width);
            double showedIntervalShift = (ShowedInterval.Start - Controller.InitialTimeInterval.Start).TotalMinutes;
            int scrollButtonLeftOffset = (int) (showedIntervalShift/completIntervalWidth*Width);
            _scrollButton.Left = scrollButtonLeftOffset;
            // When rounding or the 20-pixel MinimumSize pushes the thumb past the right edge, it
            // is shifted left so it ends at Width.
            if(_scrollButton.Right > Width)
            {
                _scrollButton.Left -= (_scrollButton.Right - Width);
            }
        }

        protected override void DrawShownTimes(PaintEventArgs e)
        {
        }

        protected override void OnMouseMove(object sender, MouseEventArgs e)
        {
            var currentButton = sender as Button;
            if(currentButton == null)
                return;
            if(e.Button == MouseButtons.Left)
            {
                // e.X is relative to the thumb, so this is the pointer's offset from
                // LastMousePosition; unlike the chart views, moving right gives a positive value.
                int pixels = e.X - LastMousePosition;
                double duration = ConvertWidthToDuration(pixels);
                if(!duration.Equals(0.0))
                {
                    Controller.MouseMove(duration);
                }
            }
        }

        #endregion

        #region IScrollBarView Members

        public void SetShowedInterval(ITimeInterval timeInterval)
        {
            ShowedInterval = timeInterval;
            CalculateShownTimes();
        }

        public void Clear()
        {
        }
        #endregion
    }
}
