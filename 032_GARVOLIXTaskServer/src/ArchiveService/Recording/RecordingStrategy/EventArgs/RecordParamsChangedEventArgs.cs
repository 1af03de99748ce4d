using System;

using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingParams;



namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy.EventArgs
{
    /// <summary>

    ///     Класс, отвечающий за передачу измененных параметров записи потока.

    /// </summary>
    internal class RecordParamsChangedEventArgs : System.EventArgs
    {
        #region Properties

        /// <summary>
        /// Параметры записи.
        /// </summary>
        public RecordingStartedParams RecordingParams { get; private set; }

        #endregion Properties



        #region - Ctor -

        /// <summary>

        /// Конструктор.

        /// </summary>
        /// <param name="recordingParams"><see cref="RecordingParams"/></param>
        public RecordParamsChangedEventArgs(RecordingStartedParams recordingParams)
        {
            // The strategy raises this when the parameters of the file being written change, and
            // the channel thread forwards the whole args object to UpdateFile.
            RecordingParams = recordingParams;
        }

        #endregion - Ctor -

    }
}
