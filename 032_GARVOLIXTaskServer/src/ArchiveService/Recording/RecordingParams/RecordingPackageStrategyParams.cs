/*
 * Bundles the settings that a package recording strategy needs for one channel, on top of the base
 * folder, cleaner-manager and event-manager triple. It adds a logger, the channel, a cancellation
 * source, buffering and constant-record flags, a streaming proxy port and two TCP transport
 * switches. Every value is fixed in the constructor, because the fields are readonly and the
 * auto-properties have private setters. The base constructor validates its three arguments first,
 * then this constructor checks the channel and the token source. The logger is stored without a
 * null check.
 */
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.ArchiveService.Cleaner.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingQueues.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.RecordingLogger.Interfaces;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingParams
{
    /// <summary>
    /// Представляет класс параметров записи для пакетной стратегии.
    /// </summary>
    internal class RecordingPackageStrategyParams : RecordParamsBase
    {
        #region Private/protected fields

        /// <summary>
        /// This field may be null, because the constructor does not validate the logger. Code that
        /// reads LoggerImp has to handle that case.
        /// </summary>
        private readonly IRecordingLoggerImp _loggerImp;
        private readonly MarshalChannel _channel;
        /// <summary>
        /// The caller's instance is stored by reference, so cancelling it anywhere affects every
        /// holder of this parameter object.
        /// </summary>
        private readonly CancellationTokenSource _tokenSource;
        private readonly bool _isUseBuffer;
        private readonly bool _needConstantRecord;

        #endregion

        #region Public properties

        /// <summary>
        /// Объект логгирования.
        /// </summary>
        public IRecordingLoggerImp LoggerImp
        {
            get { return _loggerImp; }
        }

        /// <summary>
        /// Объект информации о канале.
        /// </summary>
        public MarshalChannel Channel
        {
            get { return _channel; }
        }

        /// <summary>
        /// Источник токена.
        /// </summary>
        public CancellationTokenSource TokenSource
        {
            get { return _tokenSource; }
        }

        /// <summary>
        /// Необходимо использовать буфер?
        /// </summary>
        public bool IsUseBuffer
        {
            get { return _isUseBuffer; }
        }

        /// <summary>
        /// Необходим константный поток?
        /// </summary>
        public bool NeedConstantRecord
        {
            get { return _needConstantRecord; }
        }

        /// <summary>
        /// The ushort type limits the port to 0 to 65535. This class performs no other range or
        /// zero check.
        /// </summary>
        public ushort StreamingProxyPort { get; private set; }

        /// <summary>
        /// This flag and UseTcpForRecording are independent. Nothing here enforces any relation
        /// between them.
        /// </summary>
        public bool UseTcpBackendRtspStreaming { get; private set; }

        public bool UseTcpForRecording { get; private set; }

        #endregion
        #region Initialize

        /// <summary>
        /// Создает новый экземпляр класса <see cref="RecordingPackageStrategyParams"/>.
        /// </summary>
        /// <param name="folder">Каталог записи.</param>
        /// <param name="channel">Канал.</param>
        /// <param name="loggerImp">Объект логирования.</param>
        /// <param name="archiveCleanerManager">Менеджер зачистки архива.</param>
        /// <param name="queueEventsManager">Менеджер очереди событий.</param>
        /// <param name="isUseBuffer">Флаг, использовать ли буфер?</param>
        /// <param name="needConstantRecord">Флаг, необходимость константной записи.</param>
        /// <param name="tokenSource">Источник токена.</param>
        public RecordingPackageStrategyParams(MarshalRecordFolder folder,
            MarshalChannel channel,
            IRecordingLoggerImp loggerImp,
            IArchiveCleanerManager archiveCleanerManager,
            IRecordingEventManager queueEventsManager,
            bool isUseBuffer,
            bool needConstantRecord,
            CancellationTokenSource tokenSource,
            ushort streamingProxyPort,
            bool useTcpBackendRtspStreaming,
            bool useTcpForRecording)
            : base(folder, archiveCleanerManager, queueEventsManager)
        {
            // These checks run only after the base constructor has accepted the folder, the
            // cleaner manager and the event manager.
            ExceptionHelper.ThrowIfArgumentIsNull(channel, "channel is null");
            ExceptionHelper.ThrowIfArgumentIsNull(tokenSource, "cancelToken is null");
            // Unlike the channel and the token source, the logger is not checked for null.
            _loggerImp = loggerImp;
            _channel = channel;
            _tokenSource = tokenSource;
            // Both flags are copied as given. No combination of them is rejected here.
            _isUseBuffer = isUseBuffer;
            _needConstantRecord = needConstantRecord;
            // The private setters mean the constructor is the only place these three values are
            // set.
            StreamingProxyPort = streamingProxyPort;
            UseTcpBackendRtspStreaming = useTcpBackendRtspStreaming;
            UseTcpForRecording = useTcpForRecording;
        }
        #endregion
    }
}
