using System;
using System.Windows.Forms;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.ViewModels.Surveillance.ViewInterfaces
{
    /// <summary>
    /// Вью панели конфигурации.
    /// </summary>
    public interface ISurveillanceLayoutPanelView : IDisposable
    {
        /// <summary>
        /// Применить конфигурацию.
        /// </summary>
        /// <param name="scheme">Конфигурация.</param>
        void ApplyScheme(clGridScheme scheme);

        /// <summary>
        /// Подготовка добавления ячейки на панель.
        /// </summary>
        /// <param name="cellVm">Ячейка.</param>
        void PrepareAddCell(ISurveillanceCellController cellVm);

        /// <summary>
        /// Добавления ячейки.
        /// </summary>
        /// <param name="cellVm">Ячейка.</param>
        /// <param name="isSelected">Выделенная Ячейка.</param>
        void AddCell(ISurveillanceCellController cellVm, bool isSelected = true);

        /// <summary>
        /// Удаление ячейки.
        /// </summary>
        /// <param name="cellVm">Ячейка.</param>
        void RemoveCell(ISurveillanceCellController cellVm);

        /// <summary>
        /// Удаление всех ячеек.
        /// </summary>
        void RemoveAll();

        /// <summary>
        /// Расширение.
        /// </summary>
        /// <param name="cellVm">Ячейка.</param>
        /// <param name="isExpand">Расширить.</param>
        void Expand(ISurveillanceCellController cellVm, bool isExpand);
    }
}
