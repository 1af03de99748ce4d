using System;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Events
{
    /// <summary>
    /// Аккумулирует аргументы события ошибки при экспорте.
    /// </summary>
    public class ExportErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Сообщение об ошибке.
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Создает ExportErrorEventArgs.
        /// </summary>
        public ExportErrorEventArgs(string message)
        {
            // Stored as given, without a null check.
            Message = message;
        }
    }
}
