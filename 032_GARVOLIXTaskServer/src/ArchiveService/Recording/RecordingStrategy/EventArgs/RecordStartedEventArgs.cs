using System;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingParams;


namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy.EventArgs
{
    /// <summary>

    ///     Класс, отвечающий за передачу параметров записи потока.

    /// </summary>
    /// <remarks>
    ///     В случае если запись не велась, после отправки события флаг <see cref="IsStarted" /> должен быть выставлен в false, иначе в true.

    ///         Параметры записи, которые должны быть переданы при остановке, не имеют значения, так как нужны только при старте.

    /// </remarks>
    internal class RecordStartedEventArgs : System.EventArgs
    {
        #region Properties

        /// <summary>
        /// Значение, сигнализирующее о том, что запись потока была начата.
        /// </summary>
        public bool IsStarted { get; private set; }

        /// <summary>
        /// Параметры записи.
        /// </summary>
        public RecordingStartedParams RecordingParams { get; private set; }

        #endregion Properties



        #region - Ctor -

        /// <summary>

        /// Конструктор.

        /// </summary>
        /// <param name="isStarted"><see cref="IsStarted"/></param>
        /// <param name="recordingParams"><see cref="RecordingParams"/></param>
        public RecordStartedEventArgs(bool isStarted, RecordingStartedParams recordingParams = null)
        {
            // IsStarted tells the handler whether a file has started (true) or stopped (false);
            // the handler passes it straight to AddOrStopFile.
            IsStarted = isStarted;
            // RecordingParams may be left null. The stop path may omit it because the parameters
            // only matter when a file starts.
            RecordingParams = recordingParams;
        }

        #endregion - Ctor -
    }
}
