using System;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy.EventArgs;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy
{
    /// <summary>
    /// One recording session running on its own thread. Its Id identifies the session. IsError is
    /// set when the thread stopped for an internal reason rather than through Stop.
    /// </summary>
    internal interface IRecordingPackageStrategyThread : IDisposable
    {
        /// <summary>
        ///     Запустить поток записи
        /// </summary>
        void Start();

        /// <summary>
        ///     Остановить поток
        /// </summary>
        void Stop();

        /// <summary>
        ///     Перезапустить сессию записи в новом потоке
        /// </summary>
        void RestartAsync();

        /// <summary>
        ///     Прицепить событие к потоку записи
        /// </summary>
        void AttachEvent(MarshalArchiveEvent archiveEvent);

        /// <summary>
        ///     Открепить событие
        /// </summary>
        void DetachEvent(MarshalArchiveEvent archiveEvent);

        /// <summary>
        ///     Идентификатор сессии записи
        /// </summary>
        Guid Id { get; }

        /// <summary>
        ///     Флаг активных записей на данный момент
        /// </summary>
        bool IsRecording { get;  }

        /// <summary>
        ///     Поток остановил работу по внутренней причине
        /// </summary>
        bool IsError { get; }

        /// <summary>
        /// Path of the data written by this session.
        /// </summary>
        string Path { get; }

        /// <summary>
        /// Raised when the thread's recording state changes.
        /// </summary>
        event EventHandler<RecordThreadStateChangedEventArgs> OnRecordThreadStateChanged;
    }
}
