using System;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Exceptions
{
    /// <summary>
    /// Исключение, возникающее, когда нет ни одного сброшенного на диск файла записи.
    /// </summary>
    public class NoFlushedRecordFilesException : Exception
    {
        /// <summary>
        /// Создает исключение NoFlushedRecordFilesException.
        /// </summary>
        public NoFlushedRecordFilesException() { }
        
        /// <summary>
        /// Создает исключение NoFlushedRecordFilesException с информацией о причине исключения.
        /// </summary>
        /// <param name="message">Информация о причине исключения.</param>
        public NoFlushedRecordFilesException(string message) : base(message) { }
        
        /// <summary>
        /// Создает исключение NoFlushedRecordFilesException с информацией о причине исключения и внутренним исключением.
        /// </summary>
        /// <param name="message">Информация о причине исключения.</param>
        /// <param name="inner">Внутреннее исключение.</param>
        public NoFlushedRecordFilesException(string message, Exception inner) : base(message, inner) { }
    }
}
