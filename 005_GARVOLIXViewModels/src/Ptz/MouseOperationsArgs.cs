using System;
namespace GARVOLIX.ViewModels.Ptz
{
    /// <summary>
    /// Аргументы для отобоажения кнопки "Выключить" мышиных операций с камерой
    /// </summary>
    public class MouseOperationsArgs : EventArgs
    {
        /// <summary>
        /// Включена ли вообще возможность управлять камеры мышью
        /// </summary>
        public bool IsMouseOperationsActivated;

        /// <summary>
        /// Создает новый экземпляр <see cref="MouseOperationsArgs"/>
        /// </summary>
        public MouseOperationsArgs(bool isMouseOperationsActivated)
        {
            // True means the camera can currently be controlled with the mouse, so the "turn off"
            // button should be shown.
            IsMouseOperationsActivated = isMouseOperationsActivated;
        }
    }
}
