using System;

namespace GARVOLIX.MediaSource.MediaSources
{
    /// <summary>
    /// Base class for Exceptions thrown by media source
    /// </summary>
    public class PlayerException : Exception
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message"> The message that describes the error </param>
        public PlayerException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message"> The message that describes the error </param>
        /// <param name="innerException"> The Exception that caused this Exception </param>
        public PlayerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
