/*
 * Edits one channel's recording settings for a view: the recorded stream type, packet size, record
 * mode and schedule. The constructor copies these from the channel's RecordSettings. It divides
 * the packet size by ClientParameters.Megabyte and keeps the result as a baseline. The change
 * flags compare the edited values with the channel's stored settings. IsEdit reports any change,
 * while IsRestartRecording reports only a smaller packet size, a new stream type or a new mode.
 * ApplyChanges marks the channel edited, hands all four values to it and moves the baseline. The
 * packet size is checked through IDataErrorInfo.
 */
namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Records
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;

    using DevExpress.Xpf.Mvvm;

    using GARVOLIX.Client.ArchiveSystemSettings;
    using GARVOLIX.Client.Device;
    using GARVOLIX.Client.Schedule;
    using GARVOLIX.MarshalObjects.Marshal.Device;
    using GARVOLIX.TaskClient.Core;

    /// <summary>
    /// Модель предсталения имени настройки.
    /// </summary>
    public class RecordVm : ViewModelBase, IRecordVm, IDataErrorInfo
    {
        #region Поля

        /// <summary>
        /// Начальное значение размера записи пакета.
        /// </summary>
        private long _prevRecordingPacketSize;

        /// <summary>
        /// Канал.
        /// </summary>
        private clChannel _channel;

        /// <summary>
        /// Путь к папке.
        /// </summary>
        private string _recordFolderPath;

        private StreamTypeVm _recordableStream;

        private clSchedule _selectedSchedule;

        private RecordMode _selectedRecordMode;

        
        /// <summary>
        /// Размер записи пакета.
        /// </summary>
        private long _recordingPacketSize;

        /// <summary>
        /// Булевое поле, определяющее назначена ли папка.
        /// </summary>
        private bool _isRecordFolderDefined;

        #endregion

        #region Конструктор

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="channel">Канал.</param>
        /// <param name="folder">Папка.</param>
        public RecordVm(clChannel channel, clRecordFolder folder)
        {
            _channel = channel;

            // A null folder is accepted, and the path then shows the undefined-folder resource
            // text instead of a real path.
            _isRecordFolderDefined = folder != null;

            _recordFolderPath = _isRecordFolderDefined ? folder.Path : Resources.ChannelRecordFolderUndefined;

            AvaliableStreamTypes = new ObservableCollection<StreamTypeVm>();

            foreach (MarshalStreamTypes st in System.Enum.GetValues(typeof(MarshalStreamTypes)))
            {
                // ignore the snapshot stream type
                if (st == MarshalStreamTypes.JpgSnapshot)
                    continue;
                // The second argument is whether any of the channel's streams has this type, so
                // types the channel lacks are still listed.
                AvaliableStreamTypes.Add(new StreamTypeVm(st, _channel.Streams.Any(s => s.Type == st)));
            }

            // Null when no listed type matches the channel's recorded type. Members that read
            // RecordableStream.StreamType then keep the channel's recorded type.
            RecordableStream = AvaliableStreamTypes.FirstOrDefault(x => x.StreamType == (MarshalStreamTypes)_channel.RecordSettings.RecordStreamType);

            // Integer division truncates, so a stored size of two and a half Megabyte units shows
            // as 2. IsRecordingPacketSizeChanged uses the same division, so an unedited value
            // compares equal.
            RecordingPacketSize = channel.RecordSettings.RecordingPacketSize / ClientParameters.Megabyte;
            // This is the baseline for IsRestartRecording; only ApplyChanges moves it, not later
            // edits.
            _prevRecordingPacketSize = RecordingPacketSize;
            // This goes through the setter. Schedule mode therefore selects the first schedule
            // from clSchedule.GetAll(), or null if there are none, and any other mode leaves
            // SelectedSchedule null.
            SelectedRecordMode = channel.RecordSettings.RecordMode;
            Channel = channel;
        }

        #endregion Конструктор

        #region Свойства

        /// <summary>
        /// Значение, определяющее требуется ли перезапуск записи.
        /// </summary>
        public bool IsRestartRecording
        {
            get
            {
                // Growing the packet size alone needs no restart. Example: baseline 100 and
                // channel value 100; editing to 50 gives true, while editing to 200 gives false
                // unless the stream or mode also changed.
                return (IsRecordingPacketSizeChanged && RecordingPacketSize < _prevRecordingPacketSize)
                    || IsRecordableStreamChanged || IsRecordModeChanged; ;
            }
        }

        /// <summary>
        /// Значение, определяющее изменился ли размер пакета.
        /// </summary>
        private bool IsRecordingPacketSizeChanged
        {
            // This compares with the channel's current stored setting, not with
            // _prevRecordingPacketSize.
            get { return RecordingPacketSize != _channel.RecordSettings.RecordingPacketSize / ClientParameters.Megabyte; }
        }

        /// <summary>
        /// Значение, определяющее изменился ли настраиваемый поток видео.
        /// </summary>
        private bool IsRecordableStreamChanged
        {
            // Having no stream selected counts as unchanged.
            get { return _recordableStream != null && (int)_recordableStream.StreamType != _channel.RecordSettings.RecordStreamType; }
        }

        /// <summary>
        /// Значение, определяющее изменился ли режим записи.
        /// </summary>
        private bool IsRecordModeChanged
        {
            // A null channel counts as unchanged.
            get { return _channel == null ? false : _channel.RecordSettings.RecordMode != this.SelectedRecordMode; }
        }

        public clChannel Channel
        {
            get { return _channel; }
            private set { _channel = value; }
        }

        public ObservableCollection<StreamTypeVm> AvaliableStreamTypes { get; set; }

        public StreamTypeVm RecordableStream
        {
            get
            {
                return _recordableStream;
            }
            set
            {
                _recordableStream = value;
                this.RaisePropertyChanged("RecordableStream");
            }
        }

        /// <summary>
        /// Путь к папке.
        /// </summary>
        public string RecordFolderPath
        {
            get
            {
                return _recordFolderPath;
            }
            set
            {
                _recordFolderPath = value;
                this.RaisePropertyChanged("RecordFolderPath");
            }
        }

        /// <summary>
        /// Определена ли папка.
        /// </summary>
        public bool IsRecordFolderDefined
        {
            get
            {
                return _isRecordFolderDefined;
            }
            set
            {
                _isRecordFolderDefined = value;
                this.RaisePropertyChanged("IsRecordFolderDefined");
            }
        }

        public clSchedule SelectedSchedule
        {
            get
            {
                return _selectedSchedule;
            }
            set
            {
                _selectedSchedule = value;
                this.RaisePropertyChanged("SelectedSchedule");
            }
        }

        public bool IsEdit
        {
            get
            {
                // Unlike IsRestartRecording, any packet size change counts here, larger sizes
                // included.
                return IsRecordingPacketSizeChanged || IsRecordableStreamChanged || IsRecordModeChanged;
            }
        }

        /// <summary>
        /// ValidateSizePackage sets this as a side effect, so it holds the result of the latest
        /// indexer call for RecordingPacketSize.
        /// </summary>
        public bool SizePackageIsNotValid { get; set; }

        /// <summary>
        /// Размер записи пакета.
        /// </summary>
        public long RecordingPacketSize
        {
            get
            {
                return _recordingPacketSize;
            }
            set
            {
                // There is no clamping here; the range is checked only when the indexer is
                // queried.
                _recordingPacketSize = value;

                this.RaisePropertyChanged("RecordingPacketSize");
            }
        }

        /// <summary>
        /// Режим записи.
        /// </summary>
        public RecordMode SelectedRecordMode
        {
            get
            {
                return _selectedRecordMode;
            }
            set
            {
                _selectedRecordMode = value;

                // set selected schedule to first if need
                if (value != RecordMode.Schedule)
                    SelectedSchedule = null;
                else if (SelectedSchedule == null)
                    SelectedSchedule = clSchedule.GetAll().FirstOrDefault();

                this.RaisePropertyChanged("SelectedRecordMode");
                this.RaisePropertyChanged("SelectedSchedule");
            }
        }

        #endregion Свойства

        #region Методы

        /// <summary>
        /// Метод применения изменений записи любых потоков видео.
        /// </summary>
        public void ApplyRecordStreamChanges()
        {
            // This only flags the channel as edited; ApplyChanges is what passes the new values to
            // it.
            _channel.SetEdited();
        }

        /// <summary>
        /// Метод применения изменений записи любых потоков видео.
        /// </summary>
        /// <param name="stream">Поток.</param>
        public void ApplyRecordStreamChanges(StreamTypeVm stream)
        {
            // This looks up the collection's own instance of the same type, so RecordableStream
            // stays one of AvaliableStreamTypes. A type that is not listed, such as JpgSnapshot,
            // changes nothing and does not mark the channel edited.
            var val = AvaliableStreamTypes.FirstOrDefault(x => x.StreamType == stream.StreamType);

            if (val != null)
            {
                RecordableStream = val;
                ApplyRecordStreamChanges();
            }
        }

        public void ApplyChanges()
        {
            ApplyRecordStreamChanges();
            // With no stream selected, the channel's current recorded type is passed back, so it
            // is kept. The packet size goes as held here, in the divided units.
            _channel.ChangeScheduleAndRecordSettings(this.RecordableStream != null ? this.RecordableStream.StreamType : (MarshalStreamTypes)_channel.RecordSettings.RecordStreamType, this.RecordingPacketSize, this.SelectedRecordMode, this.SelectedSchedule);
            // New baseline: after applying, IsRestartRecording checks size reductions against the
            // applied size.
            _prevRecordingPacketSize = RecordingPacketSize;
            RaisePropertiesChanged("IsRecordableStreamChanged");
        }

        private long ValidateRecordingPacketSize(long value)
        {
            // Scales the value up by Megabyte, clamps it, then scales back with truncating
            // division.
            var val = CorrectRecordingPacketSize(value * ClientParameters.Megabyte);

            return val / ClientParameters.Megabyte;
        }

        private long CorrectRecordingPacketSize(long recordingPacketSize)
        {
            // Clamps a raw size. Zero becomes the default, values outside the min/max range become
            // the nearest bound, and all three limits are scaled by Megabyte. In-range values pass
            // through unchanged.
            if (recordingPacketSize == 0)
            {
                return ClientParameters.RecordMode_Channel_DefaultPackageSize * ClientParameters.Megabyte;
            }
            else if (recordingPacketSize < ClientParameters.RecordMode_Channel_MinPackageSize * ClientParameters.Megabyte)
            {
                return ClientParameters.RecordMode_Channel_MinPackageSize * ClientParameters.Megabyte;
            }
            else if (recordingPacketSize > ClientParameters.RecordMode_Channel_MaxPackageSize * ClientParameters.Megabyte)
            {
                return ClientParameters.RecordMode_Channel_MaxPackageSize * ClientParameters.Megabyte;
            }
            else
            {
                return recordingPacketSize;
            }
        }

        #endregion Методы

        #region implementation IDataErrorInfo

        /// <summary>
        /// Проверяет корректность введенных данных в строке.
        /// </summary>
        /// <param name="columnName">Имя проверяемого элемента.</param>
        /// <returns>Ошибка.</returns>
        public string this[string columnName]
        {
            get
            {
                // Only RecordingPacketSize is checked; null for any other column means no error.
                switch (columnName)
                {
                    case "RecordingPacketSize": return ValidateSizePackage();

                    default: return null;
                }
            }
        }

        /// <summary>
        /// Возвращает ошибку модели.
        /// </summary>
        public string Error
        {
            get
            {
                // There is no object-level error; errors are reported per property through the
                // indexer.
                return null;
            }
        }

        private string ValidateSizePackage()
        {
            // Accepts 10 to 1024 inclusive. Example: 5 or 2000 set the flag and return the
            // resource message, while 10 returns null and clears it.
            if (RecordingPacketSize > 1024 || RecordingPacketSize < 10)
            {
                SizePackageIsNotValid = true;
                return Resources.SpinEditMaxMinErrorMessageConverter_PacketSize;
            }

            SizePackageIsNotValid = false;

            return null;
        }

        #endregion
    }
}
