using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces
{
    /// <summary>
    /// Вью-модель конфигурирования горячих клавиш для ячейки видео
    /// </summary>
    public interface IConfigHotkeysCellVideoVm
    {
        /// <summary>
        /// Горячие клавиши для ручной записи
        /// </summary>
        AsyncObservableCollection<string> HotKeysForRecord { get; }

        /// <summary>
        /// Горячие клавиши для сохранения снимка
        /// </summary>
        AsyncObservableCollection<string> HotKeysForScreenshot { get; } 

        /// <summary>
        /// Производит инициализацию данных
        /// </summary>
        void Initialization();

        /// <summary>
        /// Отображает, можно ли сохранять изменения
        /// </summary>
        bool CanSave { get; }

        /// <summary>
        /// Произвести сохранения
        /// </summary>
        void Save();

        /// <summary>
        /// Событие, неоходимое для обновления данных в ячейках видео при изменении горячих клавиш
        /// </summary>
        event System.EventHandler OnVideoPanelSettingHotkeysChanged;
    }
}
