using System;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.BuilderEventArgs
{
    /// <summary>
    /// Raised once per export run from the finally block, including failed runs.
    /// </summary>
    public class ArchivePackFinishEventArgs : EventArgs
    {
        /// <summary>
        /// Имеются ли ошибки при выполнении упаковщика
        /// </summary>
        public bool HasError { get; private set; }

        public ArchivePackFinishEventArgs(bool hasError)
        {
            // Reflects only the flag the director tracked; handled errors reported through OnError
            // may still arrive with false.
            HasError = hasError; 
        }
    }
}
