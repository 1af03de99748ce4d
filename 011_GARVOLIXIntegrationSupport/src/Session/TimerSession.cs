/*
 * Pairs a Guid with one TimerAction that runs the given callback after a fixed delay, with Start
 * and Stop passed straight to that timer.
 */
using System;
using GARVOLIX.Utils.Timers;

namespace GARVOLIX.IntegrationSupport.Session
{
    public class TimerSession
    {
        private Guid Guid { get; set; }
        /// <summary>
        /// Evaluates to 172800, the delay handed to every TimerAction this class creates.
        /// </summary>
        private const int EstimateTime = 48 * 60 * 60; // two days waiting

        private readonly TimerAction _timer;

        public TimerSession(Guid guid, Action method)
        {
            Guid = guid;
            _timer = new TimerAction(EstimateTime, method, false);
        }

        public void Start()
        {
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }
    }
}
