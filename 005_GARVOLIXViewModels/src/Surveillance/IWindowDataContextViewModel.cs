using System;

namespace GARVOLIX.ViewModels.Surveillance
{
    /// <summary>
    /// Интерфейс вью модели окна.
    /// </summary>
    public interface IWindowDataContextViewModel
    {
        /// <summary>
        /// Событие закрытия окна.
        /// </summary>
        event EventHandler CloseRequest;

        /// <summary>
        /// Событие Минимизация окна.
        /// </summary>
        event EventHandler MinimizeRequest;

        /// <summary>
        /// Событие максимизация окна.
        /// </summary>
        event EventHandler MaximizeRequest;

        /// <summary>
        /// Событие разворачивания окна.
        /// </summary>
        event EventHandler NormalStateRequest;

        /// <summary>
        /// Событие перемещения окна.
        /// </summary>
        event EventHandler MoveRequest;
    }
}
