/*
 * Deletes old system log records on a schedule and records each cleanup as a log event. Start
 * loads the keeping period from settings and hands it to Start(int) on a background task.
 * Start(int) runs one cleanup at once, then starts the TimerAction, which calls InternalCleaner on
 * each tick with the same stored period.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces;
using GARVOLIX.Utils.Timers;

namespace GARVOLIX.TaskServer.BusinessLogic.SystemLogs
{
    class SystemLogCleaner
    {
        private readonly TimerAction _timer;
        private readonly ISystemLogImp _systemLogsImp;

        private int _keepingDay;

        #region Constructor
        public SystemLogCleaner(ISystemLogImp systemLog)
        {
            _systemLogsImp = systemLog;
            
            _timer = new TimerAction(3600, InternalCleaner, true);
        }
        #endregion Constructor

        #region Public methods
        public void Start()
        {
            MarshalSystemLogSettings setting = _systemLogsImp.LoadSettings();

            // Only the settings load runs on the calling thread; the first cleanup and the timer
            // start run on the task, so Start returns without waiting for them.
            System.Threading.Tasks.Task.Factory.StartNew(() => Start(setting.KeepingDay));
        }

        public void Start(int keepingDay)
        {
            _keepingDay = keepingDay;

            InternalCleaner();
            _timer.Start();
        }
        #endregion Public methods

        #region Private methods
        private void InternalCleaner()
        {
            // Locks on the timer object so a timer tick and a manual start never clear at the same
            // time; the lock is released even when Clear throws.
            Monitor.Enter(_timer);
            try
            {
                // A cleanup record carrying the keeping period as its message parameter is added
                // only when Clear reports true.
                if (_systemLogsImp.Clear(_keepingDay))
                {
                    _systemLogsImp.AddLogRecord(DateTime.Now, SystemLogEventTypes.SystemLogCleanup, ContextDataHelper.GetClientLogin(),
                                       new[] { _keepingDay.ToString() });
                }
            }
            finally
            {
                Monitor.Exit(_timer);
            }
        }
        #endregion Private methods
    }
}
