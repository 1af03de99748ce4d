namespace GARVOLIX.SdkEntities.DeviceOriented.Dahua
{
    using System;

    using GARVOLIX.SdkWrapper;
    using GARVOLIX.SdkWrapper.Dahua;

    /// <summary>
    /// Plays a local recording through the SDK play port taken when the file is opened.
    /// </summary>
    public sealed class DahuaFilePlayer : FilePlayer
    {
        #region Fields

        private int _nPort;

        /// <summary>
        /// Kept in a field so the native end-of-file callback delegate stays alive.
        /// </summary>
        private FFileEndCallback _cbFileEnd;

        private bool _playInProgress;

        private bool _fileIsOpened;
        #endregion

        #region Constructors

        public DahuaFilePlayer(string fileName) : base(fileName)
        {
        }

        #endregion

        #region Properties and indexers

        protected override SdkImplementor Imp
        {
            get
            {
                return DahuaSdkImplementor.Instance;
            }
        }

        public override TimeSpan FileTimeSpan
        {
            get
            {
                // Reading the length opens the file and takes a play port if it was not already
                // open.
                if (!_fileIsOpened)
                    OpenFile();

                // The SDK reports whole seconds.
                var time = (int)DhPlay.GetFileTime(_nPort);
                return new TimeSpan(0, 0, 0, time);
            }
        }

        #endregion

        #region Methods

        public override void Play(IntPtr hWnd)
        {
            // Returns without doing anything when playback is already running.
            if (OpenFile())
                return;

            DhPlay.Play(_nPort, hWnd);
            _playInProgress = true;
        }

        /// <summary>
        /// Открывает файл, если он еще не был открыт.
        /// </summary>
        /// <returns>True, если файл уже был ранее открыт и воспроизводился и false, если файл был открыт только что.</returns>
        private bool OpenFile()
        {
            // Playback in progress takes priority over the opened flag, so an already playing file
            // is never reopened.
            if (_playInProgress)
                return true;

            if (_fileIsOpened)
                return false;

            // The end callback is set before opening so the file end is reported from the very
            // start.
            _nPort = Imp.GetFreePort();
            if (_cbFileEnd == null)
                _cbFileEnd = FileEndCallback;
            Imp.SetFileEndCallBack(_nPort, _cbFileEnd);
            Imp.OpenFile(_nPort, FileName);
            _fileIsOpened = true;
            return false;
        }

        /// <param name="hWnd">Handle of the window were we'll draw pictures.</param>
        /// <param name="startPlayTime">Заданное время должно быть в промежутке от начала записи файла до ее конца. Однако,
        /// наличие в файле данных по заданному периоду НЕ ПРОВЕРЯЕТСЯ (для выяснения необходимости сверок см.
        /// комментарии в коде).</param>
        public override void Play(IntPtr hWnd, DateTime startPlayTime)
        {
            // В соответствии с возможностями определить начало и конец записи (limit of searching date/time) нам
            // пришлось упростить логику. Существуют 2 проблемы:
            // 1) Соответствие времени начала и окончания записи дате и времени в названии файла;
            // 2) Сверение указанного в запросе времени в рамках начала и окончания записи. Поскольку, два начальных
            // условия отличается, то само сравнение лишено всякого смысла. Однако, если указанное время не попадало
            // в рамки момента начала и конца записи, то вызов функции воспроизведения выдавал исключение.
            DateTime fileStartTime;
            // A name without a parsable date means no start point, so nothing is opened.
            try
            {
                fileStartTime = StartTime;
            }
            catch (ArgumentException)
            {
                return;
            }

            if (OpenFile())
                return;

            double fileDurationInSeconds = FileTimeSpan.TotalSeconds;
            // Example: a file starting at 14:00:00 and a request at 14:00:30 give an offset of
            // 30000 ms, which is valid only when the file is longer than 30 s.
            uint startPlayTimeMsOffset = (uint)(startPlayTime - fileStartTime).Duration().TotalMilliseconds;
            // Out-of-range times close the file and release the port instead of leaving them open.
            if (startPlayTime < fileStartTime || startPlayTimeMsOffset >= fileDurationInSeconds * 1000)
            {
                CloseFile();
                return;
            }

            DhPlay.Play(_nPort, hWnd);
            // The seek is applied after Play starts.
            DhPlay.SetPlayedTimeEx(_nPort, startPlayTimeMsOffset);
            _playInProgress = true;
        }

        public override void Stop()
        {
            if (!_playInProgress)
            {
                if (_fileIsOpened)
                    CloseFile();
                return;
            }

            DhPlay.Stop(_nPort);
            CloseFile();
            _playInProgress = false;
        }

        /// <summary>
        /// Always releases the port and resets it to zero, so a later open takes a fresh port.
        /// </summary>
        private void CloseFile()
        {
            DhPlay.CloseFile(_nPort);
            _fileIsOpened = false;
            Imp.ReleasePort(_nPort);
            _nPort = 0;
        }

        private void FileEndCallback(int nPort, IntPtr dwUser)
        {
            Console.WriteLine("достигнут конец записи");
        }

        #endregion
    }
}
