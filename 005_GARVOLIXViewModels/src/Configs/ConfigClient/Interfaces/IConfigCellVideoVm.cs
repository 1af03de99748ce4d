using System;

namespace GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces
{
    /// <summary>
    /// Вью-модель для конфигурирования ячейки видео
    /// </summary>
    public interface IConfigCellVideoVm
    {
        /// <summary>
        /// Отображает,всегда ли отображать панели элементов управления ячейкой видео
        /// </summary>        
        bool IsAllwaysTopPanel { get; set; }

        /// <summary>
        /// Отображает, показывать ли время сервера на которое данный клиент подключен
        /// </summary>
        bool IsServerTimeShow { get; set; }

        /// <summary>
        /// Отображает, показывать ли имя устройства
        /// </summary>
        bool IsDeviceNameShow { get; set; }

        /// <summary>
        /// Отображает, показывать ли имя канала
        /// </summary>
        bool IsChannelNameShow { get; set; }

        /// <summary>
        /// Отображает, показывать ли размер кадра
        /// </summary>
        bool IsFrameSizeShow { get; set; }

        /// <summary>
        /// Отображает, показывать ли fps
        /// </summary>
        bool IsFrameFpsShow { get; set; }

        /// <summary>
        /// Отображает, показывать ли кодек
        /// </summary>
        bool IsCodecShow { get; set; }

        /// <summary>
        /// Отображает, показывать ли битрейт
        /// </summary>
        bool IsBitrateShow { get; set; }

        /// <summary>
        /// Отображает, можно ли сохранять изменения
        /// </summary>
        bool CanSave { get; }

        /// <summary>
        /// Производит инициализацию данных
        /// </summary>
        void Initialization();

        /// <summary>
        /// Сохранить изменения
        /// </summary>
        void Save();

        /// <summary>
        /// Событие изменения настроек панели ячейки видео
        /// </summary>
        event EventHandler OnVideoPanelSettingChanged;
    }
}
