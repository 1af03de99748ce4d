/*
 * Defines an exception subclass with the three usual constructors: none, a message, or a message
 * with an inner exception.
 */
using System;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy
{
    public class HeaderRequestException : Exception
    {
        public HeaderRequestException()
        {
        }

        public HeaderRequestException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the causing exception as InnerException, so handlers can still reach its details
        /// and stack trace.
        /// </summary>
        public HeaderRequestException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
