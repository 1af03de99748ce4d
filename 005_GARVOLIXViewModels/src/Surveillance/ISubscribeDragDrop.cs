using System.Collections.Generic;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.ViewModels.Surveillance
{
    /// <summary>
    /// Интерфейс поддержки функции DragDrop в контрол(View).
    /// </summary>
    public interface ISubscribeDragDrop
    {
        /// <summary>
        /// Добавление каналов
        /// </summary>
        /// <param name="destionation">Источник, элемент принимающий DragDrop</param>
        /// <param name="list">Коллекция каналов</param>
        /// <param name="position">Позиция в коллекции открытых каналов (0...24)</param>
        void AddChannels(IDragSource destionation, IEnumerable<clChannel> list, int position = -1);
    }
}
