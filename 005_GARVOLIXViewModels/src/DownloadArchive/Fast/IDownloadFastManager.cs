using System.Windows;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.DownloadArchive.Fast
{
    /// <summary>
    /// Интерфейс маннеджера упрощенного экспорта медиа
    /// </summary>
    public interface IDownloadFastManager
    {
        /// <summary>
        /// Алгоритм запуска маннеджера упрошенного экспорта медия
        /// </summary>
        /// <param name="isLocalArchive">Признак локального архива</param>
        /// <param name="channel">Выбранный канал</param>
        /// <param name="baseTime">Время, от которого будет совершатся попытка выгрузки</param>
        /// <param name="ownerWindow">Окно владелец</param>
        void Run(bool isLocalArchive, clChannel channel, System.DateTime baseTime, Window ownerWindow = null);
    }
}
