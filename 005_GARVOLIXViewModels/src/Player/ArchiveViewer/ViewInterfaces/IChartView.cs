using System;
using System.Collections.Generic;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces
{
    /// <summary>
    /// Интерфейс вью чарта.
    /// </summary>
    public interface IChartView : IBaseChartView
    {
        /// <summary>
        /// Устанавливает текущую позицию таймчарта.
        /// </summary>
        /// <param name="currentPosition">Текущая позиция таймчарта.</param>
        void SetCurrentPosition(DateTime currentPosition);

        /// <summary>
        /// Устанавливает все сегменты и текущую позицию
        /// </summary>
        /// <param name="segments">Доступные сегменты.</param>
        /// <param name="currentPosition">Текущая позиция таймчарта.</param>
        void SetSegmentsAndPosition(List<ITimeInterval> segments, DateTime currentPosition);
    }
}
