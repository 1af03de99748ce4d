/*
 * Lets the user choose how the client picks between main and additional video streams, and stores
 * that choice in the stream settings loaded for the configuration server. Initialization loads the
 * settings, copies three values into properties, snapshots them and then sets one of three
 * radio-button flags from them. The three commands keep the radio flags mutually exclusive and
 * turn the choice into IsAlwaysChooseAdditionalStream and, through ResetNumberCells, the
 * empty-cell count. CanSave compares the three stored values with the snapshot, and Save writes
 * them back and re-snapshots; the radio flags themselves are never saved.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.ConfigClient;
using GARVOLIX.Client.ArchiveSystemSettings;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces;

namespace GARVOLIX.ViewModels.Configs.ConfigClient
{
    /// <summary>
    /// Представление доступных потоков
    /// </summary>
    public class ConfigStreamSettingsVm : ViewModelBase, IConfigStreamSettingsVm
    {
        /// <summary>
        /// Snapshot of the three persisted values, refreshed after load and after save;
        /// CanSaveInternal compares the live values against it.
        /// </summary>
        private bool _oldIsChangeInMainStream;
        private bool _oldIsAlwaysChooseAdditionalStream;
        private int _oldNumberCellsRequiredSelectAdditionalStream;
        /// <summary>
        /// Loaded in Initialization and reused by SaveInternal, so Initialization has to run before
        /// Save.
        /// </summary>
        private clStreamsSettings _streamsSettings;

        private bool _isChangeInMainStream;
        private bool _isAlwaysChooseAdditionalStream;
        private int _numberCellsRequiredSelectAdditionalStream;

        /// <summary>
        /// Each command is created on first read and then reused.
        /// </summary>
        private DelegateCommand _selectAdditionalFlowProvided;
        private DelegateCommand _alwaysChooseAdditionalStream;
        private DelegateCommand _alwaysChooseMainStream;

        /// <summary>
        /// UI-only radio states; they are not part of the snapshot, CanSave or Save.
        /// </summary>
        private bool _isCheckedForSelectAdditionalFlowProvided;
        private bool _isCheckedForAlwaysChooseAdditionalStream;
        private bool _isCheckedForAlwaysChooseMainStream;
        /// <summary>
        /// Переключать ли потоки
        /// </summary>
        public bool IsChangeInMainStream
        {
            // Only loaded and saved in this class; none of the commands change it.
            get
            {
                return _isChangeInMainStream;
            }
            set
            {
                // The setters in this class have no equality check, so each assignment raises
                // PropertyChanged.
                _isChangeInMainStream = value;
                RaisePropertyChanged("IsChangeInMainStream");
            }
        }

        /// <summary>
        /// Какие потоки доступны для выбора(Основные,дополнительные)
        /// </summary>
        public bool IsAlwaysChooseAdditionalStream
        {
            get
            {
                return _isAlwaysChooseAdditionalStream;
            }
            set
            {
                _isAlwaysChooseAdditionalStream = value;
                RaisePropertyChanged("IsAlwaysChooseAdditionalStream");
            }
        }

        /// <summary>
        /// Количество пустых ячеек для автоматического переключения на дополнительные потоки
        /// Если количество пустых ячеек больше этого число переключаемся на дополнительные потоки.
        /// При значении 0 количество потоков переключается постоянно.
        /// </summary>
        public int NumberCellsRequiredSelectAdditionalStream
        {
            get
            {
                return _numberCellsRequiredSelectAdditionalStream;
            }
            set
            {
                _numberCellsRequiredSelectAdditionalStream = value;
                RaisePropertyChanged("NumberCellsRequiredSelectAdditionalStream");
            }
        }

        /// <summary>
        /// Команда отработки радиобаттона
        /// </summary>
        public DelegateCommand SelectAdditionalFlowProvidedCommand
        {
            get { return _selectAdditionalFlowProvided ?? (_selectAdditionalFlowProvided = new DelegateCommand(SelectAdditionalFlowProvidedInternal, true)); }
        }

        /// <summary>
        /// Команда отработки радиобаттона
        /// </summary>
        public DelegateCommand AlwaysChooseAdditionalStreamCommand
        {
            get { return _alwaysChooseAdditionalStream ?? (_alwaysChooseAdditionalStream = new DelegateCommand(AlwaysChooseAdditionalStreamInternal, true)); }
        }

        /// <summary>
        /// Команда отработки радиобаттона
        /// </summary>
        public DelegateCommand AlwaysChooseMainStreamCommand
        {
            get { return _alwaysChooseMainStream ?? (_alwaysChooseMainStream = new DelegateCommand(AlwaysChooseMainStreamInternal, true)); }
        }

        /// <summary>
        /// Выбрана ли кнопка "Выбирать автоматически"
        /// </summary>
        public bool IsCheckedForSelectAdditionalFlowProvided
        {
            get { return _isCheckedForSelectAdditionalFlowProvided; }
            set
            {
                _isCheckedForSelectAdditionalFlowProvided = value;
                RaisePropertyChanged("IsCheckedForSelectAdditionalFlowProvided");
            }
        }

        /// <summary>
        /// Выбрана ли кнопка "Всегда выбирать дополнительный поток"
        /// </summary>
        public bool IsCheckedForAlwaysChooseAdditionalStream
        {
            get { return _isCheckedForAlwaysChooseAdditionalStream; }
            set
            {
                // The reset runs before the field changes: selecting this button with a positive
                // count sets the count to 0, so 4 becomes 0; clearing the button leaves the count
                // alone.
                ResetNumberCells(value);
                _isCheckedForAlwaysChooseAdditionalStream = value;
                RaisePropertyChanged("IsCheckedForAlwaysChooseAdditionalStream");
            }
        }

        /// <summary>
        /// Выбрана ли кнопка "Всегда выбирать основной поток"
        /// </summary>
        public bool IsCheckedForAlwaysChooseMainStream
        {
            get { return _isCheckedForAlwaysChooseMainStream; }
            set
            {
                // Same reset as the always-additional button: choosing main with a positive count
                // sets the count to 0.
                ResetNumberCells(value);
                _isCheckedForAlwaysChooseMainStream = value;
                RaisePropertyChanged("IsCheckedForAlwaysChooseMainStream");
            }
        }


        /// <summary>
        /// Можно ли сохранять
        /// </summary>
        public bool CanSave { get { return CanSaveInternal(); } }

        /// <summary>
        /// Метод инициализации
        /// </summary>
        public void Initialization()
        {
            // The configuration server is found by the client's configuration server id, and its
            // Address selects which settings are loaded.
            var server = ServerHolder.Instance.GetServer(ClientParameters.ConfigurationServerId);
            _streamsSettings = clStreamsSettings.Load(server.Address);
            IsChangeInMainStream = _streamsSettings.SelectMainStream;
            IsAlwaysChooseAdditionalStream = _streamsSettings.SelectAdditionalStream;
            NumberCellsRequiredSelectAdditionalStream = _streamsSettings.NumberOpenCells;
            // The snapshot comes before the radio buttons are set. That step cannot change the
            // count, because it sets a resetting flag only when the count is already 0.
            InitializationOldValues();
            RadioButtonInitializationValues();
        }

        /// <summary>
        /// Команда сохранения конфигурации
        /// </summary>
        public void Save()
        {
            SaveInternal();
        }

        /// <summary>
        /// Проверка можно ли сохранять
        /// </summary>
        private bool CanSaveInternal()
        {
            // True when either flag or the count differs; for example, unchanged flags with the
            // count going from 0 to 2 give true. Radio flags are not compared.
            return !(_isChangeInMainStream == _oldIsChangeInMainStream
                && _isAlwaysChooseAdditionalStream == _oldIsAlwaysChooseAdditionalStream)
                || !(_numberCellsRequiredSelectAdditionalStream == _oldNumberCellsRequiredSelectAdditionalStream);
        }

        /// <summary>
        /// Сохраниение конфигурации в бд
        /// </summary>
        private void SaveInternal()
        {
            _streamsSettings.SelectMainStream = IsChangeInMainStream;
            _streamsSettings.SelectAdditionalStream = IsAlwaysChooseAdditionalStream;
            _streamsSettings.NumberOpenCells = NumberCellsRequiredSelectAdditionalStream;
            // The values are copied in, the object is marked with SetEdited and then saved; the
            // snapshot refresh afterwards makes CanSave false.
            _streamsSettings.SetEdited();
            _streamsSettings.Save();
            InitializationOldValues();
        }

        /// <summary>
        /// Инициализация начальных значений для проверки присутствия изменений 
        /// </summary>
        private void InitializationOldValues()
        {
            _oldIsChangeInMainStream = _isChangeInMainStream;
            _oldIsAlwaysChooseAdditionalStream = _isAlwaysChooseAdditionalStream;
            _oldNumberCellsRequiredSelectAdditionalStream = _numberCellsRequiredSelectAdditionalStream;
        }

        /// <summary>
        /// Сброс количества пустых ячеек при установке радиобаттона в false
        /// </summary>
        /// <param name="val">состояние радиобаттона</param>
        private void ResetNumberCells(bool val)
        {
            // Only a true value with a positive count resets; false, or a count of 0, does
            // nothing.
            if (val && NumberCellsRequiredSelectAdditionalStream > 0)
            {
                NumberCellsRequiredSelectAdditionalStream = 0;
            }
        }

        #region Command methods


        /// <summary>
        /// Команда нажатия радиобаттона кнопки "Выбирать автоматически"
        /// </summary>
        private void SelectAdditionalFlowProvidedInternal()
        {
            // The automatic button is set first and the other two are cleared, and clearing never
            // resets, so a positive count is kept. Automatic and always-additional both set
            // IsAlwaysChooseAdditionalStream true; only the count tells them apart.
            IsCheckedForSelectAdditionalFlowProvided = true;
            IsCheckedForAlwaysChooseAdditionalStream = false;
            IsCheckedForAlwaysChooseMainStream = false;

            IsAlwaysChooseAdditionalStream = true;
        }

        /// <summary>
        /// Команда нажатия радиобаттона кнопки "Всегда выбирать дополнительный поток"
        /// </summary>
        private void AlwaysChooseAdditionalStreamInternal()
        {
            // Setting this flag true resets a positive count to 0, so the stored state becomes
            // additional stream with count 0.
            IsCheckedForAlwaysChooseAdditionalStream = true;
            IsCheckedForSelectAdditionalFlowProvided = false;
            IsCheckedForAlwaysChooseMainStream = false;

            IsAlwaysChooseAdditionalStream = true;
        }

        /// <summary>
        /// Команда нажатия радиобаттона кнопки "Всегда выбирать основной поток"
        /// </summary>
        private void AlwaysChooseMainStreamInternal()
        {
            // Setting main true first resets the count. For example, a snapshot of count 3 with
            // additional true becomes count 0 with additional false, and CanSave turns true.
            IsCheckedForAlwaysChooseMainStream = true;
            IsCheckedForSelectAdditionalFlowProvided = false;
            IsCheckedForAlwaysChooseAdditionalStream = false;

            IsAlwaysChooseAdditionalStream = false;
        }

        /// <summary>
        /// Инициалиизация радиобаттонов
        /// </summary>
        private void RadioButtonInitializationValues()
        {
            // Priority: a positive count means automatic, otherwise the additional flag means
            // always-additional, otherwise main. Only the chosen flag is set true; the other two
            // are not touched here.
            if (NumberCellsRequiredSelectAdditionalStream > 0)
            {
                IsCheckedForSelectAdditionalFlowProvided = true;
            }
            else if (IsAlwaysChooseAdditionalStream)
            {
                IsCheckedForAlwaysChooseAdditionalStream = true;
            }
            else
            {
                IsCheckedForAlwaysChooseMainStream = true;
            }
        }
        #endregion 
    }
}
