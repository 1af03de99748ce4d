using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.ConfigClient.ConfigSettings;
using GARVOLIX.Client.ConfigClient.ConfigSettings.Settings;
using GARVOLIX.Client.ConfigClient.ConfigSettings.Settings.ArchiveTreeSettings;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskServer.Interface;
using TreeBuildingScenario = GARVOLIX.Client.ConfigClient.ConfigSettings.Settings.ArchiveTreeSettings.TreeBuildingScenario;

namespace GARVOLIX.ViewModels.TreeSettingsDialog
{
    /// <summary>
    /// Модель представления диалога настроек дерева.
    /// </summary>
    internal class TreeSettingsDialogVm : ViewModelBase, ITreeSettingsDialogVm
    {
        /// <summary>
        /// Переменная - наш набор настроек
        /// </summary>
        private readonly ISettingsSet _settings;

        /// <summary>
        /// Cобытие обратного вызова на подтверждение новых настроек
        /// </summary>
        public event EventHandler OnApply;

        /// <summary> 
        /// Событие, сигнализирующее о том, что настройки изменились и их нужно применять 
        /// </summary> 
        public event EventHandler<System.EventArgs> ApplyNewSettings;

        /// <summary>
        /// Событие инициализации
        /// </summary>
        public event EventHandler OnInitialization;

        #region Storage of settings backups
        /// <summary>
        /// Сохраняем настройку формата отображения наименования видеоканала для восстановления в дальнейшем
        /// </summary>
        private string _prevChannelFormat;

        /// <summary>
        /// Сохраняем текущую настройку формата отображения наименования видеоканала
        /// </summary>
        private string _curChannelFormat;

        /// <summary>
        /// Сохраняем настройку сценария построения дерева 
        /// для восстановления в дальнейшем
        /// </summary>
        private bool _prevTreeBuilding;

        /// <summary>
        /// Сохраняем текущую настройку сценария построения дерева
        /// </summary>
        private bool _curTreeBuilding;

        /// <summary>
        /// Сохраняем настройку минимальной допустимой длительности записи для восстановления в дальнейшем
        /// </summary>
        private int _prevRecordsGap;

        /// <summary>
        /// Текущая настройка минимальной допустимой длительности записи
        /// </summary>
        private int _curRecordsGap;

        /// <summary>
        /// Сохраняем настройку для управления воспроизведением потока для 1.0 RTSP
        /// для восстановления в дальнейшем
        /// </summary>
        private int _prevRtspAcceleratedPlayback;

        /// <summary>
        /// Текущая настройка для управления воспроизведением потока для 1.0 RTSP
        /// </summary>
        private int _curRtspAcceleratedPlayback;
        
        #endregion
        /// <summary>
        /// Each setting is read once; when one is missing, its current and previous values keep
        /// their defaults (null string, false or 0).
        /// </summary>
        public TreeSettingsDialogVm(ISettingsSet settings)
        {
            _settings = settings;
            
            // Настройка формата наименования видеоканала
            ChannelNameFormatSetting = _settings.GetSetting<ChannelNameFormat>();
            if (ChannelNameFormatSetting != null)
            {
                // Previous and current start equal, so the apply command stays disabled until
                // something changes.
                _prevChannelFormat = _curChannelFormat = ChannelNameFormatSetting.TypedValue; 
            }

            // Настройка обработки запросов на построение дерева
            TreeBuildingScenarioSetting = _settings.GetSetting<TreeBuildingScenario>();
            if (TreeBuildingScenarioSetting != null)
            {
                _prevTreeBuilding = _curTreeBuilding = TreeBuildingScenarioSetting.TypedValue;
            }
            
            // Настройка минимальной допустимой длительности записи
            RecordsMinimumGapValueSetting = _settings.GetSetting<RecordsMinimumGapValue>();
            if (RecordsMinimumGapValueSetting != null)
            {
                // Assigning through the property raises change notification so the bound editor
                // shows the loaded gap.
                RecordsMinimumGapValueCurrent = _prevRecordsGap = RecordsMinimumGapValueSetting.TypedValue;
            }
            
            // Настройка для управления воспроизведением потока 
            RtspAcceleratedPlaybackSetting = _settings.GetSetting<RtspAcceleratedPlayback>();
            if (RtspAcceleratedPlaybackSetting != null)
            {
                RtspAcceleratedPlaybackValueCurrent =
                    _prevRtspAcceleratedPlayback = RtspAcceleratedPlaybackSetting.TypedValue;
            }
        }

        /// <summary>
        /// Инициализация
        /// </summary>
        public void Initialization()
        {
            
        }

        #region ChannelNameFormatSetting

        /// <summary>
        /// Настройка формата отображения наименования видеоканала.
        /// </summary>
        public ChannelNameFormat ChannelNameFormatSetting { get; private set; }

        /// <summary>
        /// Свойство отображает текущее значение настройки
        /// задающей формат отображения наименования видеоканала.
        /// </summary>
        public string ChannelNameFormatCurrent
        {
            get { return _curChannelFormat; }
            set
            {
                _curChannelFormat = value;

                RaisePropertyChanged("ChannelNameFormatCurrent");
            }
        }

        #endregion ChannelNameFormatSetting

        #region TreeBuildingScenarioSetting

        /// <summary>
        /// Настройка сценария, по которому будут обрабатываться запросы на создание или обновления дерева.
        /// </summary>
        public TreeBuildingScenario TreeBuildingScenarioSetting { get; private set; }

        /// <summary>
        /// Свойство отображает текущее значение настройки
        /// задающей сценарий, по которому будут обрабатываться запросы на создание или обновления дерева.
        /// </summary>
        public bool TreeBuildingScenarioCurrent
        {
            get { return _curTreeBuilding; }
            set
            {
                _curTreeBuilding = value;

                RaisePropertyChanged("TreeBuildingScenarioCurrent");
            }
        }

        #endregion TreeBuildingScenarioSetting

        #region RecordsMinimumGapValueSetting

        /// <summary>
        /// Настройка минимальной допустимой длительности записи.
        /// </summary>
        public RecordsMinimumGapValue RecordsMinimumGapValueSetting { get; private set; }

        /// <summary>
        /// Свойство отображает текущее значение настройки
        /// задающей минимальную допустимую длительность записи.
        /// </summary>
        public int RecordsMinimumGapValueCurrent
        {
            get { return _curRecordsGap; }
            set
            {
                _curRecordsGap = value;

                RaisePropertyChanged("RecordsMinimumGapValueCurrent");
            }
        }
        #endregion RecordsMinimumGapValueSetting

        /// <summary>
        /// Восстанавливает первоначальное значение всех настроек
        /// </summary>
        public void RestorePrevSettings()
        {
            // Goes through the properties so bound controls get change notifications; works only
            // after construction filled the previous values.
            ChannelNameFormatCurrent = _prevChannelFormat;
            TreeBuildingScenarioCurrent = _prevTreeBuilding;
            RecordsMinimumGapValueCurrent = _prevRecordsGap;
            RtspAcceleratedPlaybackValueCurrent = _prevRtspAcceleratedPlayback;
        }

        /// <summary>
        /// Настройка для управления воспроизведением потока для 1.0 RTSP.
        /// </summary>
        public RtspAcceleratedPlayback RtspAcceleratedPlaybackSetting { get; private set; }

        /// <summary>
        /// Свойство отображает текущее значение настройки
        /// задающей конфигурированные значения для управления воспроизведением потока для 1.0 RTSP.
        /// </summary>
        public int RtspAcceleratedPlaybackValueCurrent
        {
            get { return _curRtspAcceleratedPlayback; }
            set
            {
                _curRtspAcceleratedPlayback = value;

                RaisePropertyChanged("RtspAcceleratedPlaybackValueCurrent");
            }
        }

        #region ApplyCommand

        /// <summary>
        /// Команда, вызывающая применение новых настроек.
        /// </summary>
        private DelegateCommand _applyCommand;

        /// <summary>
        /// Команда, вызывающая применение новых настроек.
        /// </summary>
        public DelegateCommand ApplyCommand
        {
            get
            {
                // Passing true lets DevExpress requery CanApply automatically, which is also what
                // refreshes the gap validity flag.
                return _applyCommand ??
                       (_applyCommand = new DelegateCommand(ApplyInternal, CanApply, true));
            }
        }


        /// <summary>
        /// Устанавливает, можно ли вызвать метод ApplyInternal.
        /// </summary>
        /// <returns>true, если свойство хоть одной настройки было изменено.</returns>
        private bool CanApply()
        {
            // CanApply has a side effect: it recomputes the gap validity flag that ApplyInternal
            // relies on, so apply must run only after this check. Example with a maximum of 10: 0
            // and 10 are valid, -1 and 11 are not.
            _isCurRecordGapCorrect = _curRecordsGap >= MinGapValue && !(_curRecordsGap > MaxGapValue);
            // Apply is allowed when the name format, scenario or a valid gap differs from its
            // saved value, or when RTSP playback differs. An invalid gap alone never enables it. A
            // null format equals only another null format.
            return !(string.Equals(_curChannelFormat, _prevChannelFormat, StringComparison.InvariantCulture)
            && _curTreeBuilding == _prevTreeBuilding 
                   && (_curRecordsGap == _prevRecordsGap || !_isCurRecordGapCorrect))
                   || _curRtspAcceleratedPlayback != _prevRtspAcceleratedPlayback;
        }

        /// <summary>
        /// Применяет внесенные изменения.
        /// </summary>
        private void ApplyInternal()
        {
            // Only changed settings are written back; each previous value is updated first so a
            // later restore returns to the applied state.
            if (_prevChannelFormat != _curChannelFormat)
            {
                _prevChannelFormat = _curChannelFormat;
                ChannelNameFormatSetting.TypedValue = _curChannelFormat;
                _settings.UpdateSetting(ChannelNameFormatSetting);
            }
            
            if (_prevTreeBuilding != _curTreeBuilding)
            {
                _prevTreeBuilding = _curTreeBuilding;
                TreeBuildingScenarioSetting.TypedValue = _curTreeBuilding;
                _settings.UpdateSetting(TreeBuildingScenarioSetting);
            }

            // An invalid gap is never stored even if other settings are applied; it stays pending
            // in the current value.
            if (_prevRecordsGap != _curRecordsGap && _isCurRecordGapCorrect)
            {
                _prevRecordsGap = _curRecordsGap;
                RecordsMinimumGapValueSetting.TypedValue = _curRecordsGap;
                _settings.UpdateSetting(RecordsMinimumGapValueSetting);
            }

            if (_prevRtspAcceleratedPlayback != _curRtspAcceleratedPlayback)
            {
                _prevRtspAcceleratedPlayback = _curRtspAcceleratedPlayback;
                RtspAcceleratedPlaybackSetting.TypedValue = _curRtspAcceleratedPlayback;
                _settings.UpdateSetting(RtspAcceleratedPlaybackSetting);
            }
            
            // OnApply fires before ApplyNewSettings; the window view model forwards OnApply to the
            // tree control, which refreshes the tree.
            if (OnApply != null)
                OnApply(this, System.EventArgs.Empty);

            OnApplyNewSettings();
        }

        /// <summary>
        /// Событие, сигнализирующее о том, что настройки изменились и их нужно приминять
        /// </summary>
        public void OnApplyNewSettings()
        {
            if (ApplyNewSettings != null)
            {
                ApplyNewSettings(this, new System.EventArgs());
            }
        }

        #endregion ApplyCommand

        #region SelectTitleFormatCommand

        /// <summary>
        /// Команда, используемая для выбора формата отображения наименования видеоканала по умолчанию.
        /// </summary>
        private DelegateCommand<StringSetting> _selectTitleFormatCommand;

        /// <summary>
        /// Команда, используемая для выбора формата отображения наименования видеоканала по умолчанию.
        /// </summary>
        public DelegateCommand<StringSetting> SelectTitleFormatCommand
        {
            get
            {
                return _selectTitleFormatCommand ??
                       (_selectTitleFormatCommand = new DelegateCommand<StringSetting>(SelectTitleFormatInternal, true));
            }
        }

        /// <summary>
        /// Метод, ипмлементирующий выполнение команды SelectTitleFormatCommand.
        /// </summary>
        /// <param name="selectedOption">Переменная, содержащая выбранный формат отображения наименования видеоканала. Если параметр отличен от типа необходимой настройки, необходимо применить преобразование: selectedOption.ToSetting{Setting}().</param>
        private void SelectTitleFormatInternal(StringSetting selectedOption)
        {
            // This sets the field directly without change notification, so bound views of
            // ChannelNameFormatCurrent are not updated by this command.
            _curChannelFormat = selectedOption.TypedValue;
        }

        #endregion SelectTitleFormatCommand

        #region ChangeTreeBuildingScenario

        /// <summary>
        /// Команда для изменения свойства дерева
        /// </summary>
        private DelegateCommand<bool> _changeTreeBuildingScenario;

        /// <summary>
        /// Команда для изменения свойства дерева
        /// </summary>
        public DelegateCommand<bool> ChangeTreeBuildingScenarioCommand
        {
            get
            {
                return _changeTreeBuildingScenario ??
                       (_changeTreeBuildingScenario = new DelegateCommand<bool>(
                           isChecked =>
                           {
                               // The field is set without raising change notification; only
                               // CanApply sees the new value.
                               _curTreeBuilding = isChecked;
                           }
                                   , true));
            }
        }
        #endregion ChangeTreeBuildingScenario

        #region Gap value parameters

        /// <summary>
        /// Минимальное допустимое значение
        /// </summary>
        public int MinGapValue => 0;

        /// <summary>
        /// Максимальное допустимое значение 
        /// </summary>
        public int MaxGapValue => ClientParameters.MaximumGapBetweenRecordFilesInSequence;

        /// <summary>
        /// Флаг корректности текущего значения.
        /// </summary>
        private bool _isCurRecordGapCorrect;

        /// <summary>
        /// Сообщение об ошибке в случае некорректного значения параметра
        /// </summary>
        public string RecordsGapValidationError => string.Format(Resources.TreeSettingsDialog_RecordsGapValidationError, MinGapValue, MaxGapValue);
        #endregion Gap value parameters
    }
}
