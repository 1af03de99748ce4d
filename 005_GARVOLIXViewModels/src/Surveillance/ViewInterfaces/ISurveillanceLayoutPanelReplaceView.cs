using System.Collections.Generic;
using System.Windows.Forms;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.Surveillance.ViewInterfaces
{
    /// <summary>
    /// Интерфейс вью панели конфигурации для перетаскивания.
    /// </summary>
    public interface ISurveillanceLayoutPanelReplaceView
    {
        /// <summary>
        /// Заменить пустую панель.
        /// </summary>
        /// <param name="control">Старый контрол.</param>
        /// <param name="targetControl">Новый контрол.</param>
        /// <param name="posit">Позиция.</param>
        void ReplaceEmptyPanel(Control control, Control targetControl, int posit);

        /// <summary>
        /// Получает позицию для конфигурации.
        /// </summary>
        /// <param name="cellPosition">Позиция ячейки.</param>
        /// <returns>Позиция.</returns>
        int GetSchemePositionFromCell(TableLayoutPanelCellPosition cellPosition);

        /// <summary>
        /// Добавить каналы.
        /// </summary>
        /// <param name="list">Список каналов.</param>
        /// <param name="posit">Позиция.</param>
        void AddChannel(IEnumerable<clChannel> list, int posit);

        /// <summary>
        /// Заменить контрол.
        /// </summary>
        /// <param name="sourceControl">Контрол источник.</param>
        /// <param name="destControl">Контрол назначения.</param>
        void ControlReplace(Control sourceControl, Control destControl);
    }
}
