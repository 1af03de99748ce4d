using GARVOLIX.MarshalObjects.Marshal.Device;



namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy.EventArgs
{
    /// <summary>

    ///     Класс, отвечающий за аргументы события о изменении состояния RecordInternal (<see cref="SdkPlayerWrap" />).

    /// </summary>
    internal class RecordThreadStateChangedEventArgs : System.EventArgs
    {
        #region Properties

        /// <summary>

        ///     Идет ли запись

        /// </summary>
        public bool IsRecording { get; private set; }

        /// <summary>

        ///     Канал, на котором идет запись

        /// </summary>
        public MarshalChannel Channel { get; private set; }

        #endregion Properties

        #region - Ctor -

        /// <summary>

        ///     Конструктор

        /// </summary>
        /// <param name="isRecording"><see cref="IsRecording" /></param>
        /// <param name="channel"><see cref="Channel" /></param>
        public RecordThreadStateChangedEventArgs(bool isRecording, MarshalChannel channel )
        {
            // This only reports whether recording is running. It does not say which event started
            // it.
            IsRecording = isRecording;
            // Identifies which channel the state change belongs to, so one handler can serve
            // several channels.
            Channel = channel;
        }

        #endregion - Ctor -
    }
}
