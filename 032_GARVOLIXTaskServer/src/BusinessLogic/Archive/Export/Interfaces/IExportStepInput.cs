using System.Collections.Generic;

using GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Info;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Export.Interfaces
{
    /// <summary>
    /// Input queue of an export step. PushFirst places an element ahead of all the others, so a
    /// step can hand back one element it has taken. Take removes the element for good.
    /// </summary>
    internal interface IExportStepInput
    {
        /// <summary>
        /// Количество элементов в коллекции
        /// </summary>
        /// <returns>Количество</returns>
        int Count();

        /// <summary>
        /// Очистить коллекцию
        /// </summary>
        void Clear();

        /// <summary>
        /// Запихать один элемент
        /// </summary>
        /// <param name="element">Элемент</param>
        void Push(IExportElement element);

        /// <summary>
        /// Запихать несколько элементов
        /// </summary>
        /// <param name="elements">Элементы</param>
        void Push(IEnumerable<IExportElement> elements);

        /// <summary>
        /// Запихать первее всех элемент
        /// </summary>
        /// <param name="element">Элемент</param>
        void PushFirst(IExportElement element);

        /// <summary>
        /// Взять и больше никогда не возвращать
        /// </summary>
        /// <returns>Элемент</returns>
        IExportElement Take();
    }
}
