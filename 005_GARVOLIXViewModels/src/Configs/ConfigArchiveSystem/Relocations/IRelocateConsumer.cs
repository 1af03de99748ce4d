using System.Collections.Generic;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Relocations
{
    /// <summary>
    /// Объект, на который производится перемещение
    /// </summary>
    public interface IRelocateConsumer
    {
        /// <summary>
        /// Имя объекта, на который будут перемещаться данные
        /// </summary>
        string Path { get; }

        /// <summary>
        /// Выбранные каналы
        /// </summary>
        IEnumerable<clChannel> SelectedChannels { get; }  
        
        /// <summary>
        /// Можно ли производить перемещение
        /// </summary>
        bool CanRelocate();
        
        /// <summary>
        /// Произвести перемещение
        /// </summary>
        void Relocate();
        
        /// <summary>
        /// Добавить канал
        /// </summary>
        /// <param name="channel">Канал, который необходимо добавить</param>
        void Add(clChannel channel);
        
        /// <summary>
        /// Открепить канал
        /// </summary>
        /// <param name="channel">Канал, который необходимо открепить</param>
        void Delete(clChannel channel);
    }
}
