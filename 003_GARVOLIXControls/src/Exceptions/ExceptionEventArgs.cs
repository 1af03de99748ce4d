using System;

namespace GARVOLIX.Controls.Exceptions
{
    /// <summary>
    /// An unhandled exception passed along the ExceptionManager's chain of handlers. A handler may
    /// replace Exception (e.g. with its inner exception) for the handlers after it, or set Handled
    /// to end the chain.
    /// </summary>
    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; set; }

        public bool Handled { get; set; }
    }
}
