using System;
namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.BuilderEventArgs
{
    /// <summary>
    /// Аргументы события ошибки создания архивного пакета
    /// </summary>
    public class ArchivePackErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        public string Message { get; private set; }

        #region Конструкторы
        /// <summary>
        /// Конструктор со всеми возможными свойствами
        /// </summary>
        /// <param name="message">Сообщение об ошибке</param>
        public ArchivePackErrorEventArgs(string message)
        {
            // The message is stored as given, with no null or empty check, and the private setter
            // keeps it fixed after construction.
            Message = message;
        }
        #endregion
    }
}
