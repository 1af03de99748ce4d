using System;
using System.Threading;
using GARVOLIX.MarshalObjects.Tasks.Resources;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.MarshalObjects.Utils
{
    /// <summary>
    /// Calls the body on its own background thread once per interval until Stop. An exception in
    /// the body is logged and the next call still happens.
    /// </summary>
    public class RecurrentTask : IStartable, IDisposable
    {
        protected Action _body;
        private readonly TimeSpan _interval;
        private readonly string _name;
        private readonly bool _waitBeforeFirstCall;
        private readonly ManualResetEvent _stopEvent = new ManualResetEvent(false);
        private readonly object _sync = new object();
        private Thread _thread;
        private DateTime _lastIterationTime = DateTime.MinValue;
        private DateTime _previousIterationTime = DateTime.MinValue;

        public RecurrentTask(TimeSpan interval, Action body, string name, bool waitBeforeFirstCall = false)
            : this(interval, name, waitBeforeFirstCall)
        {
            _body = body;
        }

        /// <summary>
        /// interval is in milliseconds.
        /// </summary>
        public RecurrentTask(int interval, Action body, string name, bool waitBeforeFirstCall = false)
            : this(TimeSpan.FromMilliseconds(interval), body, name, waitBeforeFirstCall)
        {
        }

        protected RecurrentTask(TimeSpan interval, string name, bool waitBeforeFirstCall)
        {
            _interval = interval;
            _name = name;
            _waitBeforeFirstCall = waitBeforeFirstCall;
        }

        /// <summary>
        /// Start time of the iteration before the current (or last) one; DateTime.MinValue until
        /// two iterations have started.
        /// </summary>
        public DateTime GetPreviousIterationTime()
        {
            lock (_sync)
            {
                return _previousIterationTime;
            }
        }

        /// <summary>
        /// Starts the thread; a second Start while running does nothing.
        /// </summary>
        public void Start()
        {
            lock (_sync)
            {
                if (_thread != null) return;
                _stopEvent.Reset();
                _thread = new Thread(Run) { IsBackground = true, Name = _name };
                _thread.Start();
            }
        }

        /// <summary>
        /// Signals the thread and waits for a running body to finish (unless called from the body).
        /// </summary>
        public void Stop()
        {
            Thread thread;
            lock (_sync)
            {
                thread = _thread;
                _thread = null;
                _stopEvent.Set();
            }
            if (thread != null && thread != Thread.CurrentThread)
            {
                thread.Join();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void Run()
        {
            if (_waitBeforeFirstCall && _stopEvent.WaitOne(_interval)) return;
            do
            {
                lock (_sync)
                {
                    _previousIterationTime = _lastIterationTime;
                    _lastIterationTime = DateTime.Now;
                }

                try
                {
                    _body();
                }
                catch (Exception exp)
                {
                    Logger.Error(TaskResources.RecurrentTask_FlowException, _name, exp.Message);
                }
            }
            while (!_stopEvent.WaitOne(_interval));
        }
    }
}
