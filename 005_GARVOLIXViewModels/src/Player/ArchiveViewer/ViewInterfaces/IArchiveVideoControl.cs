using System;
using System.Collections.Generic;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces
{
    /// <summary>
    /// Интерфейс конструктора раскладки ячеек.
    /// </summary>
    public interface IArchiveVideoControl
    {
        /// <summary>
        /// Открыть архив.
        /// </summary>
        /// <param name="nodes">Узлы дерева.</param>
        /// <param name="cellNumber">Ячейка.</param>
        /// <param name="setLayoutTo1X">Флаг "Установить количество ячеек в 1".</param>
        void DropNodes(IEnumerable<NodeViewData> nodes, int cellNumber = -1, bool setLayoutTo1X = false);

        /// <summary>
        /// Устанавливает дату при открытии архива.
        /// </summary>
        /// <param name="date">Дата.</param>
        void SetOriginDate(DateTime date);

        /// <summary>
        /// Закрыть все открытые ячейки.
        /// </summary>
        void CloseAll();
    }
}
