/*
 * A window base that hides its title bar and optional footer after a period of user inactivity.
 * The constructor starts a one-shot timer. Mouse clicks, real cursor moves and key presses call
 * Reaction, which either shows the bars again or restarts the countdown. The timer's Elapsed
 * handler collapses both bars on the UI thread. ClientParameters.UserInactivityIntervalMs is read
 * again on each event, so a change takes effect without reopening the window, and 0 turns
 * collapsing off.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.Utils;

namespace GARVOLIX.Controls.WindowBase
{
    /// <summary>
    /// Event data that carries the window which received focus.
    /// </summary>
    public class OnWindowLostFocusEventArgs : EventArgs
    {
        private GarvolixWindowBase mw;

        public GarvolixWindowBase NewFocusedWindow
        {
            get { return mw; }
            private set { mw = value; }
        }

        public OnWindowLostFocusEventArgs(GarvolixWindowBase newFocusedWindow)
        {
            NewFocusedWindow = newFocusedWindow;
        }
    }

    public class GarvolixWindowCollapsableTitleFooter : GarvolixWindowBase
    {
        /// <summary>
        /// One-shot countdown to collapse. It is stopped and disposed in OnClosed.
        /// </summary>
        private readonly System.Timers.Timer _collapseTimer;
        public GarvolixWindowCollapsableTitleFooter()
            : this(false)
        {
        }

        /// <summary>
        /// The start value is far off-screen, so the first real MouseMove is not mistaken for a
        /// repeat.
        /// </summary>
        private Point _prevMousePosition = new Point(-100000, -100000);

        protected GarvolixWindowCollapsableTitleFooter(bool isHidden)
        {
            Create(new GarvolixTitleBar(this, isHidden), new GarvolixWindowResize(this));

            int timer = ClientParameters.UserInactivityIntervalMs;
            // A setting of 0 means never collapse. int.MaxValue, the largest interval the timer
            // accepts, keeps it from firing for about 24.8 days.
            if (timer == 0)
            {
                timer = int.MaxValue;
            }
            // With AutoReset false, Elapsed fires once per Start. Reaction restarts the timer for
            // each activity.
            _collapseTimer = new System.Timers.Timer(timer) {AutoReset = false};
            _collapseTimer.Elapsed += _collapseTimer_Elapsed;
            _collapseTimer.Start();

            MouseLeftButtonDown += MouseButtonDown;
            MouseRightButtonDown += MouseButtonDown;
            MouseMove += GarvolixWindowCollapsableTitleFooter_MouseMove;
            PreviewKeyDown += GarvolixWindowCollapsableTitleFooter_PreviewKeyDown;
        }

        /// <summary>
        /// Returns false when collapsing is disabled and also parks the interval at int.MaxValue.
        /// Otherwise it syncs the interval with the current setting.
        /// </summary>
        private bool TestCurrentConfig()
        {
            int timer = ClientParameters.UserInactivityIntervalMs;
            if (timer == 0)
            {
                _collapseTimer.Interval = int.MaxValue ;
                return false;
            }
            if (timer != _collapseTimer.Interval)
            {
                _collapseTimer.Interval = timer;
            }
            return true;
        }

        private void MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            Reaction();
        }

        private void GarvolixWindowCollapsableTitleFooter_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Reaction();
        }

        private void GarvolixWindowCollapsableTitleFooter_MouseMove(object sender, MouseEventArgs e)
        {
            // The screen cursor position is compared, so MouseMove events raised while the cursor
            // stays still are not counted as activity.
            Point p = new Point(System.Windows.Forms.Control.MousePosition.X,
                                System.Windows.Forms.Control.MousePosition.Y);
            if (p.Equals(_prevMousePosition)) return;

            _prevMousePosition = p;
            Reaction();
        }

        /// <summary>
        /// When collapsing is off, the bars are shown and the timer is not restarted. If the bars
        /// are collapsed, activity only reveals them and starts the timer. Otherwise Stop then
        /// Start resets the full countdown. For example, with a 5000 ms interval, a key press at 4
        /// s pushes collapse to 9 s.
        /// </summary>
        private void Reaction()
        {
            if (!TestCurrentConfig())
            {
                TitleBar.Visibility = Visibility.Visible;

                if (FooterBar != null)
                    FooterBar.Visibility = Visibility.Visible;

                return;
            }

            if (TitleBar.Visibility == Visibility.Collapsed)
            {
                TitleBar.Visibility = Visibility.Visible;
                if (FooterBar != null)
                    FooterBar.Visibility = Visibility.Visible;

                _collapseTimer.Start();
                return;
            }
            _collapseTimer.Stop();
            _collapseTimer.Start();
        }

        /// <summary>
        /// Elapsed runs on a thread-pool thread, so Visibility changes are marshalled to the UI
        /// thread. The setting is checked again in case it was set to 0 meanwhile.
        /// </summary>
        private void _collapseTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (TestCurrentConfig())
                DispatcherHelper.CheckInvokeOnUI(() =>
                {
                    TitleBar.Visibility = Visibility.Collapsed;

                    if (FooterBar != null)
                        FooterBar.Visibility = Visibility.Collapsed;
                });
        }

        /// <summary>
        /// Stopping and disposing first keeps Elapsed from touching the bars after the window has
        /// closed.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            _collapseTimer.Stop();
            _collapseTimer.Dispose();

            base.OnClosed(e);
        }
    }
}
