/*
 * Exception carrying only a caller-supplied message, with no extra fields.
 */
namespace GARVOLIX.ViewModels.Exceptions
{
    using System;

    public class FolderErrorException : Exception
    {
        public FolderErrorException(string message)
            : base(message)
        {
        }
    }
}
