using System.Collections.Generic;

namespace GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces
{
    /// <summary>
    /// Вью-модель для конфигурирования звуков уведомления
    /// </summary>
    public interface IConfigAlarmSoundsVm
    {
        /// <summary>
        /// Коллекция звуков
        /// </summary>
        ICollection<PathToSoundVm> PathsToSounds { get; }
        
        /// <summary>
        /// Производит инициализацию данных
        /// </summary>
        void Initialization();

        /// <summary>
        /// Отображает, можно ли применить изменения
        /// </summary>
        bool CanSave { get; }

        /// <summary>
        /// Производит сохранения изменеий
        /// </summary>
        void Save();
    }
}
