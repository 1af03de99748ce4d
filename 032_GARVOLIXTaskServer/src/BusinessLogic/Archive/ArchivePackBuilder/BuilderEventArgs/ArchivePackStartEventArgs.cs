using System;
namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.BuilderEventArgs
{
    /// <summary>
    /// Аргументы события начала создания архивного пакета
    /// </summary>
    public class ArchivePackStartEventArgs : EventArgs
    {
        /// <summary>
        /// кол-во архивных записей
        /// </summary>
        public int Count { get; private set; }

        #region Конструкторы
        /// <summary>
        /// Конструктор со всеми возможными свойствами
        /// </summary>
        /// <param name="count">кол-во архивных записей</param>
        public ArchivePackStartEventArgs(int count)
        {
            // Stored without checks, so zero or a negative count reaches handlers as given; the
            // private setter fixes it after construction.
            Count = count;
        }
        #endregion
    }
}
