using System;

namespace GARVOLIX.TaskServer.BusinessLogic.Surveillance.Exceptions
{
    /// <summary>
    /// A surveillance layout that is updated or deleted was not found in the database.
    /// </summary>
    public class GridNotFoundException : Exception
    {
        public GridNotFoundException(string message)
            : base(message)
        {
        }
    }
}
