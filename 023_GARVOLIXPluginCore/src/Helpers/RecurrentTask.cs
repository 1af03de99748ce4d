/*
 * Adapts an action that takes a state to the base recurrent task by keeping the action and state
 * and giving the base a parameterless body that calls it.
 */
using System;
using NLog;

namespace GARVOLIX.PluginCore.Helpers
{
    internal class RecurrentTask<STATE> : RecurrentTask
    {
        #region [Constructors]

        public RecurrentTask(TimeSpan interval, Action<STATE> body, STATE state, string name, bool waitBeforeFirstCall)
            : base(interval, name, waitBeforeFirstCall)
        {
            // The base runs _body, which forwards the state kept at construction.
            _body = ExecuteBody;
            _statefulBody = body;
            _state = state;
        }

        /// <summary>
        /// Interval in milliseconds, e.g. 500 becomes 0.5 seconds.
        /// </summary>
        public RecurrentTask(int interval, Action<STATE> body, STATE state, string name, bool waitBeforeFirstCall)
            : this(TimeSpan.FromMilliseconds(interval), body, state, name, waitBeforeFirstCall)
        {
        }

        #endregion

        #region [Fields]

        protected STATE _state;
        protected Action<STATE> _statefulBody;

        #endregion

        #region [Methods.Private]

        private void ExecuteBody()
        {
            _statefulBody(_state);
        }

        #endregion
    }
}
