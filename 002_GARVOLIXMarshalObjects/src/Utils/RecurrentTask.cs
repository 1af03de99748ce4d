using System;

namespace GARVOLIX.MarshalObjects.Utils
{
    /// <summary>
    /// Adapts RecurrentTask to a body that takes a state value. The base's parameterless _body is
    /// set to ExecuteBody, which passes the stored state to the supplied action each time it is
    /// invoked.
    /// </summary>
    public class RecurrentTask<STATE> : RecurrentTask
    {
        protected STATE _state;
        protected Action<STATE> _statefulBody;

        public RecurrentTask(TimeSpan interval, Action<STATE> body, STATE state, string name, bool waitBeforeFirstCall)
            : base(interval, name, waitBeforeFirstCall)
        {
            _body = ExecuteBody;
            _statefulBody = body;
            _state = state;
        }

        /// <summary>
        /// The integer interval is in milliseconds; for example, 5000 becomes a five-second
        /// TimeSpan.
        /// </summary>
        public RecurrentTask(Int32 interval, Action<STATE> body, STATE state, string name, bool waitBeforeFirstCall)
            :this(TimeSpan.FromMilliseconds(interval), body, state, name, waitBeforeFirstCall)
        {

        }

        private void ExecuteBody()
        {
            _statefulBody(_state);
        }
    }
}
