using System;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Exceptions
{
    /// <summary>
    /// Исключение, которое бросается, когда результирующая коллекция RecordFiles пуста.
    /// </summary>
    public class RecordFilesCollectionIsEmptyException : Exception
    {
        /// <summary>
        /// Создает экземпляр RecordFilesCollectionIsEmptyException.
        /// </summary>
        public RecordFilesCollectionIsEmptyException() { }
        
        /// <summary>
        /// Создает экземпляр RecordFilesCollectionIsEmptyException с информацией о причине исключения.
        /// </summary>
        /// <param name="message">Информация о причине исключения.</param>
        public RecordFilesCollectionIsEmptyException(string message) : base(message) { }
        
        /// <summary>
        /// Создает экземпляр RecordFilesCollectionIsEmptyException с информацией о причине исключения и внутренним исключением.
        /// </summary>
        /// <param name="message">Информация о причине исключения.</param>
        /// <param name="inner">Внутреннее исключение.</param>
        public RecordFilesCollectionIsEmptyException(string message, Exception inner) : base(message, inner) { }
    }
}
