using System;
using System.ServiceModel;

namespace GARVOLIX.PlayerServiceAPI
{
    /// <summary>
    /// Session required: GetPlayerId is the only initiating operation and Shutdown the only
    /// terminating one, so every other call fails until GetPlayerId opens the session and after
    /// Shutdown ends it.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IHwndPlayerCallback),
            SessionMode = SessionMode.Required)]
    public interface IHwndPlayer
    {
        /// <summary>
        /// Запрашивает у плеера его уникальный идентификатор
        /// </summary>
        [OperationContract(IsInitiating = true, IsTerminating = false)]
        string GetPlayerId();

        /// <summary>
        /// Уникальный идентификатор плеера.
        /// </summary>
        /// <remarks>
        /// Крайне рекомендуется (но не запрещается) организовывать кеширование значения.
        /// </remarks>
        string PlayerId { get; }

        /// <summary>
        /// Пытается открыть RTSP поток с указанными параметрами.
        /// </summary>
        /// <param name="vendorType">Целевой вендор.</param>
        /// <param name="openMode">Режим открытия видеопотока. Realtime (0) - видеопоток поступает в реальном времени,
        /// Сonvert (1)- видеопоток находится в конвертированном архиве.</param>
        /// <param name="rtspPath">Путь к RTSP-серверу.</param>
        /// <param name="timeout">Таймаут на получение видео с RTSP-сервера.</param>
        /// <param name="hwnd">Хендл окна.</param>
        /// <param name="tcpEnabled">Использовать TCP для получения потока (1 - использовать - значение по умолчанию, 0 - не использовать).</param>
        /// <param name="isHardwareRender">Аппаратная (1) или программная (0 - значение по умолчанию) обработка видео.</param>
        /// <param name="probesize">Макимальный размер входного потока для его анализа (размер заголовка потока перед началом декодирования), байты.</param>
        /// <param name="analyzeduration">Максимальная длина входного потока для его анализа (размер всего входного потока), мс.</param>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        void Open(ushort vendorType, ushort openMode, string rtspPath, int timeout, int hwnd, int tcpEnabled = 1, int isHardwareRender = 0, int probesize = 0, int analyzeduration = 0);

        /// <summary>
        /// Пытается открыть видеофайл с указанными параметрами.
        /// </summary>
        /// <param name="hwnd">Хендл окна.</param>
        /// <param name="path">Путь к видеофайлу.</param>
        /// <param name="startTimeMilliseconds">Время в мс, с которого начнется воспроизведение.</param>
        /// <param name="speedDecodeOnlyIframe">Скорость воспроизведения выше указанной будет декодировать только Iframes (0-2), 0 - вимдеопоток не будет автоматически декодировать только Iframes.</param>
        /// <param name="isHardwareRender">Аппаратная (1) или программная (0 - значение по умолчанию) обработка видео.</param>
        /// <param name="isShowFirstFrame">Показывать первый кадр (если до этого не было воспроизведения).</param>
        [OperationContract(Name = "OpenFile")]
        void Open(int hwnd, string path, long startTimeMilliseconds = 0, int speedDecodeOnlyIframe = 0, int isHardwareRender = 0, int isShowFirstFrame = 0);

        /// <summary>
        /// Завершает работу плеера.
        /// </summary>
        [OperationContract(IsInitiating = false, IsTerminating = true)]
        void Shutdown();

        /// <summary>
        /// Переходит к воспроизведению кадра, соответствующего указанному времени.
        /// </summary>
        /// <param name="position">Дата и время (UTC).</param>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        void Play(DateTime position);

        /// <summary>
        /// Приостанавливает воспроизведение.
        /// </summary>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        void Pause();

        /// <summary>
        /// Non-initiating like the other playback calls, so it needs a session opened by
        /// GetPlayerId.
        /// </summary>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        void Refresh();

        /// <summary>
        /// Останавливает воспроизведение, устанавливает оптимальный
        /// bitrate и fps для последующих операций.
        /// </summary>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        void Stop();

        /// <summary>
        /// Увеличивает скорость воспроизведения.
        /// </summary>
        /// <returns>true - скорость успешно изменена, false - иначе.</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        bool IncreasePlaybackSpeed();

        /// <summary>
        /// Уменьшает скорость воспроизведения.
        /// </summary>
        /// <returns>true - скорость успешно изменена, false - иначе.</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        bool DecreasePlaybackSpeed();

        /// <summary>
        /// Устанавливает скорость воспроизведения.
        /// </summary>
        /// <param name="speed">Требуемая скорость воспроизведения.</param>
        /// <returns>true - скорость успешно изменена, false - иначе.</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        bool SetPlaybackSpeed(double speed);

        /// <summary>
        /// Отображает кадр, следующий за текущим.
        /// </summary>
        /// <param name="intervalMilliseconds">Разница времени кадра, который будет показан и текущего.</param>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        bool ShowNextFrame(long intervalMilliseconds = 0);

        /// <summary>
        /// Отображает кадр, предшествующий текущему.
        /// </summary>
        /// <param name="intervalMilliseconds">Разница времени кадра, который будет показан и текущего.</param>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        bool ShowPreviousFrame(long intervalMilliseconds = 0);

        /// <summary>
        /// Устанавливает позицию в потоке.
        /// </summary>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        bool SetPosition(long position);

        /// <summary>
        /// Запрашивает информацию о потоке.
        /// </summary>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        StreamParameters GetStreamInfo();

        /// <summary>
        /// Выполняет сохранение кадра на диск.
        /// </summary>
        /// <param name="directoryPath">Папка, в которую будет сохранен файл.</param>
        /// <param name="fileName">Имя файла.</param>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        void SaveSnapshot(string directoryPath, string fileName);

        /// <summary>
        /// Выполняет масштабирование видео.
        /// </summary>
        /// <returns>true - масштабирование успешно проведено, false - иначе.</returns>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        bool Zoom(int x, int y, int width, int height);

        /// <summary>
        /// Управляет воспроизведением звука.
        /// </summary>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        bool SwitchSound(bool isSoundEnabled);

        /// <summary>
        /// Устанавливает громкость звука.
        /// </summary>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        void SetVolume(byte volume);

        /// <summary>
        /// With true the video keeps its original aspect ratio; with false it is stretched.
        /// </summary>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        bool SetStretchMode(bool isOriginalAspectRatio);

        /// <summary>
        /// Выполняет смену потока на main (качество - высокое) или sub (качество - низкое)
        /// </summary>
        /// <param name="rtspLink">rtsp-ссылка, если пусто, то будет выполнена смена потока на противоположный</param>
        [OperationContract(IsInitiating = false, IsTerminating = false)]
        bool ChangeStreamType(string rtspLink = null);
    }
}
