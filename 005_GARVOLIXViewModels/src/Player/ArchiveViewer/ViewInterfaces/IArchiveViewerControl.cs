using System.Windows.Controls;

namespace GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces
{
    /// <summary>
    /// Интерфейс контрола просмотра архива.
    /// </summary>
    public interface IArchiveViewerControl : IArchiveVideoControl
    {
        /// <summary>
        /// Плейсхолдер раскладки ячеек.
        /// </summary>
        ContentControl LayoutPlaceholderControl { get; }

        /// <summary>
        /// Вью панели управления.
        /// </summary>
        IControlPanelView ControlPanelView { get; }

        /// <summary>
        /// Вью контенера панели времени.
        /// </summary>
        ContentControl TimePanelViewControl { get; }

        /// <summary>
        /// Перерисовывает контрол заново.
        /// </summary>
        void Invalidate();
    }
}
