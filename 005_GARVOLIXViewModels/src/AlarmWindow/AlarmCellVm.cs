/*
 * Holds one cell of the alarm grid: its zero-based position, the surveillance controller shown in
 * it, that controller's last alarm event, and an optional closing countdown that raises
 * TimerElapsed once when it runs out. SetCell swaps the controller and drops any pending countdown
 * without raising the event. StartTimer always replaces the running timer. RestartTimer reuses the
 * existing timer or starts a new one. When the countdown fires, the cell disposes the timer before
 * notifying listeners, so only the next Start or Restart call begins another countdown.
 */
namespace GARVOLIX.ViewModels.AlarmWindow
{
    using System;
    using DevExpress.Xpf.Mvvm;
    using Surveillance.Alarm;
    using Utils.Timers;

    public class AlarmCellVm : ViewModelBase
    {
        #region fields

        private ISurveillanceAlarmCellController _survCellVm;

        private AlarmEventVm _alarmEvent;

        /// <summary>
        /// Null whenever no countdown is pending: at construction, after SetCell and after the
        /// timer has fired.
        /// </summary>
        TimerAction _closingTimer;

        #endregion

        #region properties

        public event EventHandler TimerElapsed;

        /// <summary>
        /// One-based position for display, e.g. GridPosition 0 is shown as 1.
        /// </summary>
        public int GridPositionIncremented
        {
            get { return GridPosition + 1; }
        }

        public int GridPosition { get; private set; }

        public ISurveillanceAlarmCellController SurvCellVm
        {
            get { return _survCellVm; }
            private set
            {
                _survCellVm = value;
                RaisePropertyChanged("SurvCellVm");
            }
        }

        public AlarmEventVm AlarmEvent
        {
            get { return _alarmEvent; }
            private set
            {
                _alarmEvent = value;
                RaisePropertyChanged("AlarmEvent");
            }
        }

        #endregion

        #region methods

        public AlarmCellVm(int gridPosition)
        {
            GridPosition = gridPosition;
        }

        /// <summary>
        /// survCellVm must not be null here because its LastEvent is read directly; use the other
        /// constructor plus SetCell for an empty cell.
        /// </summary>
        public AlarmCellVm(int gridPosition, ISurveillanceAlarmCellController survCellVm)
        {
            GridPosition = gridPosition;
            SurvCellVm = survCellVm;
            AlarmEvent = survCellVm.LastEvent;
        }

        public void SetCell(ISurveillanceAlarmCellController cellVm)
        {
            SurvCellVm = cellVm;
            // A null controller clears the cell, leaving both SurvCellVm and AlarmEvent null.
            AlarmEvent = cellVm == null ? null : cellVm.LastEvent;
            if (_closingTimer != null)
            {
                _closingTimer.Dispose();
                _closingTimer = null;
            }
        }

        public void StartTimer(int seconds)
        {
            // The old timer is disposed first so that only one countdown per cell can ever fire.
            if (_closingTimer != null)
            {
                _closingTimer.Dispose();
            }

            _closingTimer = new TimerAction(seconds, _closingTimer_Elapsed, false);
            _closingTimer.Start();
        }

        public void StopTimer()
        {
            // The timer object is kept, so a later RestartTimer resumes it with a new interval
            // instead of creating another one.
            if (_closingTimer != null)
            {
                _closingTimer.Stop();
            }
        }

        public void RestartTimer(int seconds)
        {
            if (_closingTimer != null)
            {
                _closingTimer.Restart(TimeSpan.FromSeconds(seconds));
            }
            else
            {
                StartTimer(seconds);
            }
        }

        /// <summary>
        /// The field is cleared before the event is raised so that a handler calling StartTimer or
        /// RestartTimer gets a fresh timer rather than the disposed one.
        /// </summary>
        private void _closingTimer_Elapsed()
        {
            _closingTimer.Dispose();
            _closingTimer = null;

            if (TimerElapsed != null)
            {
                TimerElapsed(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
