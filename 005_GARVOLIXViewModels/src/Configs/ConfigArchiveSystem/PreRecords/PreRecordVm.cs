/*
 * Holds an editable copy of a channel's pre-record settings (enabled flag, duration, bitrate) with
 * change tracking and range validation. The constructor copies the channel's values into both the
 * editable fields and a snapshot. ApplyChanges writes the edited values back to the channel and
 * refreshes that snapshot, so IsEdit compares against the last loaded or applied state. The
 * IDataErrorInfo indexer runs range checks and stores their outcome in the IsNotValid flags.
 */
using System.ComponentModel;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.PreRecords
{
    public class PreRecordVm:ViewModelBase,IPreRecordVm,IDataErrorInfo
    {
        #region Поля

        /// <summary>
        /// Snapshot of the last loaded or applied values, written only by the constructor and
        /// ApplyChanges.
        /// </summary>
        private bool _prevIsEnabled;
        private int _prevDuration;
        private long _prevBitrate;
        

        /// <summary>
        /// These defaults are replaced by the channel's values in the constructor.
        /// </summary>
        private int _duration = 3;
        private long _bitrate = 1024;
        private bool _isEnabled;

        #endregion


        #region Свойства

        /// <summary>
        /// Получает канал
        /// </summary>
        public clChannel Channel { get; private set; }

        /// <summary>
        /// Включен ли режим превентивной записи
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                
                    // Unlike Duration and Bitrate, this raises a change notification even when the
                    // value is unchanged.
                    _isEnabled = value;
                    RaisePropertyChanged(() => IsEnabled);
                
            }
        }

        /// <summary>
        /// Получает или устанавливает длительность прероликов, до появления сигнала, в сек
        /// </summary>
        public int Duration
        {
            get { return _duration; }
            set
            {
                if (_duration != value)
                {
                    _duration = value;
                    RaisePropertyChanged(() => Duration);
                    // BufferSize is derived from Duration, so bindings to it must refresh as well.
                    RaisePropertyChanged(() => BufferSize);
                }
            }
        }

        /// <summary>
        /// Получает или устанавливает битрейт буфера
        /// </summary>
        public long Bitrate
        {
            get { return _bitrate; }
            set
            {
                if(_bitrate!=value)
                {
                    _bitrate = value;
                    RaisePropertyChanged(() => Bitrate);
                    RaisePropertyChanged(() => BufferSize);
                }
            }
        }

        /// <summary>
        /// Получает объем предварительного буфера
        /// </summary>
        public string BufferSize
        {
            get
            {
               
                // int times long is computed as long before the decimal cast, then divided by
                // 8192; e.g. 3 * 1024 = 3072, and 3072 / 8192 = 0.375, shown with one decimal
                // place in the current culture's number format.
                decimal result = (decimal)(Duration*Bitrate)/8192;

                return string.Format("{0:N1}", result);
            }
        }

        /// <summary>
        /// Получает признак были ли произведены изменения для текущей настроки
        /// </summary>
        public bool IsEdit
        {
            get
            {
                // True when any of the three values differs from the snapshot; e.g. changing only
                // Bitrate from 1024 to 2048 makes it true.
                return !((_prevIsEnabled == _isEnabled && _prevDuration == _duration)) ||
                       !(_prevBitrate == _bitrate); 

            }
        }

        #endregion

        public PreRecordVm(clChannel channel )
        {
            Channel = channel;
                       
            // Each chained assignment goes through the property setter, raising notifications, and
            // the snapshot receives the same assigned value.
            _prevBitrate = Bitrate = channel.PreRecordSettings.Bitrate;
            _prevDuration= Duration = channel.PreRecordSettings.Duration;
            _prevIsEnabled= IsEnabled = channel.PreRecordSettings.IsEnabled;
        }

        /// <summary>
        /// Применяет изменения
        /// </summary>
        public void ApplyChanges()
        {
            // Updates the channel's settings object in place; afterwards IsEdit returns false
            // until another edit.
            _prevBitrate = Channel.PreRecordSettings.Bitrate = Bitrate;
            _prevDuration = Channel.PreRecordSettings.Duration = Duration;
            _prevIsEnabled = Channel.PreRecordSettings.IsEnabled = IsEnabled;
        }
        #region IDataErrorInfo implementation

        /// <summary>
        /// Получает или устанавливает признак неправильного ввода длины
        /// </summary>
        public bool DurationIsNotValid { get; set; }

        /// <summary>
        /// Получает или устанавливает признак неправильного ввода битрейта буфера
        /// </summary>
        public bool BitrateIsNotValid { get; set; }

        public string Error
        {
            // No object-level error is reported; validation happens only per property through the
            // indexer.
            get { return null; }
        }

        /// <summary>
        /// Выполняет поиск ошибки
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public string this[string columnName]
        {
            get
            {
                string result = null;

                // Any other property name, such as IsEnabled, yields null, meaning no error.
                switch (columnName)
                {
                    case "Duration":
                        result = ValidateDuration();
                        break;
                    case "Bitrate":
                        result = ValidateBitrate();
                        break;
                   
                }

                return result;
            }
        }

        /// <summary>
        /// Выполняет проверку длительности
        /// </summary>
        /// <returns></returns>
        private string ValidateDuration()
        {
            // Valid range is 1 to 10 inclusive. The flag is updated only when the indexer is
            // queried for Duration.
            if (Duration < 1 || Duration > 10)
            {
                DurationIsNotValid = true;
                return Resources.ValidationErrorIncorrectRangeDuration;
            }
            DurationIsNotValid = false;
            return null;
        }

        /// <summary>
        /// Выполняет проверку битрейта буфера
        /// </summary>
        /// <returns></returns>
        private string ValidateBitrate()
        {
            // Valid range is 100 to 100000 inclusive, so the default 1024 passes and 99 fails.
            if (Bitrate < 100 || Bitrate > 100000)
            {
                BitrateIsNotValid = true;
                return Resources.ValidationErrorIncorrectRangeBitrate;
            }
            BitrateIsNotValid = false;
            return null;
        }

        #endregion
    }
}
