using System;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces;
using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.ViewModels.Surveillance.ViewInterfaces
{
    /// <summary>
    /// Вью ячейки.
    /// </summary>
    public interface ISurveillanceCellView : IDisposable
    {
        /// <summary>
        /// Перетаскиваемый?
        /// </summary>
        bool IsDragDrop { get; }

        /// <summary>
        /// Выделенная ячейка.
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// Изменен поток?
        /// </summary>
        bool IsChangeStream { get; }

        /// <summary>
        /// Звук включен?
        /// </summary>
        bool IsSoundOn { get; }

        /// <summary>
        /// Позиция.
        /// </summary>
        int Position { get; set; }

        /// <summary>
        /// Контроллёр.
        /// </summary>
        ISurveillanceCellController Controller { get; }

        /// <summary>
        /// Установка настроек.
        /// </summary>
        /// <param name="configCellVideoVm">Настройки видео ячейки.</param>
        void SetOverPanelSettings(IConfigCellVideoVm configCellVideoVm);

        /// <summary>
        /// Непосредственный старт.
        /// </summary>
        void StartVideo();
        
        /// <summary>
        /// Остановить.
        /// </summary>
        void StopVideo();

        /// <summary>
        /// Перезапустить.
        /// </summary>
        void RestartVideo();

        /// <summary>
        /// Поставить новый тип потока.
        /// </summary>
        /// <param name="oldStreamType">Старый.</param>
        /// <param name="newStreamType">Новый.</param>
        void SetNewStreamType(MarshalStreamTypes oldStreamType, MarshalStreamTypes newStreamType);

        /// <summary>
        /// Установить статус.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        void SetStatus(string message = "");

        /// <summary>
        /// Установить соотношение.
        /// </summary>
        /// <param name="isOriginal">Оригинальнй?</param>
        void SetAspectRatio(bool isOriginal);

        /// <summary>
        /// Кодэк.
        /// </summary>
        /// <param name="codec">Кодек.</param>
        void SetCodec(string codec);

        /// <summary>
        /// Кадров в секунду.
        /// </summary>
        /// <param name="fps">Количество кадров в секунду.</param>
        void SetFps(int fps);

        /// <summary>
        /// Открыть локальный архив.
        /// </summary>
        void OpenLocalArchive();

        /// <summary>
        /// Открыть архив устройства.
        /// </summary>
        void OpenDeviceArchive();

        /// <summary>
        /// Включить звук.
        /// </summary>
        /// <param name="isEnable">Включить.</param>
        bool SoundSwitchOn(bool isEnable);

        /// <summary>
        /// Воспроизвести звук?
        /// </summary>
        /// <param name="isEnable">Включить.</param>
        bool PlaySound(bool isEnable);

        /// <summary>
        /// Установить управление PTZ камерой мышью.
        /// </summary>
        void SetPtzMouseControl();

        /// <summary>
        /// Установить имя устройства.
        /// </summary>
        /// <param name="name">Имя устройства.</param>
        void SetDeviceName(string name);

        /// <summary>
        /// Установить имя канала.
        /// </summary>
        /// <param name="name">Имя канала.</param>
        void SetChannelName(string name);

        /// <summary>
        /// Установить признак привязки канала к папке.
        /// </summary>
        /// <param name="isAssignedToFolder">Канал привязан к папке.</param>
        void SetChannelAssignedToFolder(bool isAssignedToFolder);

        /// <summary>
        /// Установить статус записи.
        /// </summary>
        /// <param name="isRecord">Идет запись.</param>
        /// <param name="toolTip">Подсказка.</param>
        void SetRecordStatus(bool isRecord, string toolTip);

        /// <summary>
        /// Сохранить снимок.
        /// </summary>
        /// <param name="path">Путь.</param>
        /// <param name="saveFileName">Имя файла.</param>
        void SaveSnapshoot(string path, string saveFileName);

        /// <summary>
        /// Закрыть контекстное меню.
        /// </summary>
        void ContextMenuStripClose();

        /// <summary>
        /// Проверка прав доступа к операциям с интерфейсом.
        /// </summary>
        void CheckUserRights();

        /// <summary>
        /// Активировать контренеры используемые для зума.
        /// </summary>
        /// <param name="set">Флаг состояния панели контроллеров. Если true - панель активны, иначе выключены.</param>
        void ZoomControllerSetEnabled(bool set);

        /// <summary>
        /// Изменяет иконку пользователя и его описание в соответствии с размером ячейки.
        /// </summary>
        /// <param name="isMinimal">Флаг состояния иконки и панели. Если true - устанавливается минимальный размер иконки и панели, иначе - максимальный</param>
        void ChangeIconInCell(bool isMinimal);

        /// <summary>
        /// Очистка.
        /// </summary>
        void Predispose();

    }
}
