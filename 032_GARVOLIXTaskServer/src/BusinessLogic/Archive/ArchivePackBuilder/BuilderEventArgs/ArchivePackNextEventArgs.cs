using System;
namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder.BuilderEventArgs
{
    /// <summary>
    /// Аргументы события очередного шага создания архивного пакета
    /// </summary>
    public class ArchivePackNextEventArgs : EventArgs
    {
        /// <summary>
        /// Текущий индекс
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// Кол-во необходимых итераций
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// Была ли ошибка
        /// </summary>
        public bool HasError { get; private set; }

        #region Конструкторы
        /// <summary>
        /// Конструктор со всеми возможными свойствами
        /// </summary>
        /// <param name="index">Текущий индекс</param>
        /// <param name="count">Кол-во необходимых итераций</param>
        /// <param name="hasError">Флаг ошибки</param>
        public ArchivePackNextEventArgs(int index, int count, bool hasError = false)
        {
            // No range check: a negative index or one beyond count is stored unchanged.
            Index = index;
            Count = count;
            // Calls with only index and count leave HasError false, so a step counts as successful
            // unless the flag is passed.
            HasError = hasError;
        }
        #endregion
    }
}
