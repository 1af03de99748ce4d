namespace GARVOLIX.ViewModels.Configs.ConfigClient
{
    using ViewModels.ProgressCommands;
    using ViewModels.Configs.ConfigClient.Interfaces;

    /// <summary>
    /// Модель представления страницы настроек видеоячейки.
    /// </summary>
    public class ConfigVideoCellVm : IConfigVideoCellVm, ITabHeader
    {
        #region fields

        /// <summary>
        /// Команда сохранения настроек приложения.
        /// </summary>
        private AsyncProgressCommand _saveCommand;

        /// <summary>
        /// Конфигурация видеоячейки.
        /// </summary>
        private IConfigCellVideoVm configCellVideoVm;

        /// <summary>
        /// Конфигурация приема видеопотоков.
        /// </summary>
        private IConfigStreamSettingsVm configStreamSettingsVm;

        /// <summary>
        /// Конфигурация клавиш быстрого нажатия видеоячейки.
        /// </summary>
        private IConfigHotkeysCellVideoVm configHotkeysCellVideoVm;

        /// <summary>
        /// Конфигурация режима звука.
        /// </summary>
        private IConfigSoundSettingsVm configSoundSettingsVm;

        /// <summary>
        /// Конфигурация настроек кадров потокового видео.
        /// </summary>
        private IConfigSnapshotSettingsVm configSnapshotSettingsVm;

        #endregion

        #region ctor

        /// <summary>
        /// Инициализирует новый экземпляр класса ConfigVideoCellVm.
        /// </summary>
        /// <param name="configCellVideoVm">Конфигурация видеоячейки.</param>
        /// <param name="configStreamSettingsVm">Конфигурация приема видеопотоков.</param>
        /// <param name="configHotkeysCellVideoVm">Конфигурация клавиш быстрого нажатия видеоячейки.</param>
        /// <param name="configSoundSettingsVm">Конфигурация режима звука.</param>
        /// <param name="configSnapshotSettingsVm">Конфигурация настроек кадров потокового видео.</param>
        public ConfigVideoCellVm(IConfigCellVideoVm configCellVideoVm, IConfigStreamSettingsVm configStreamSettingsVm, IConfigHotkeysCellVideoVm configHotkeysCellVideoVm, IConfigSoundSettingsVm configSoundSettingsVm, IConfigSnapshotSettingsVm configSnapshotSettingsVm)
        {
            // The five sub-page view models are stored as given. Nothing here checks them for
            // null, so every later member assumes all five are present.
            this.ConfigCellVideoVm = configCellVideoVm;
            this.ConfigStreamSettingsVm = configStreamSettingsVm;
            this.ConfigHotkeysCellVideoVm = configHotkeysCellVideoVm;
            this.ConfigSoundSettingsVm = configSoundSettingsVm;
            this.ConfigSnapshotSettingsVm = configSnapshotSettingsVm;
        }

        #endregion

        #region interface

        /// <summary>
        /// Возвращает или задает конфигурацию видеоячейки.
        /// </summary>
        public IConfigCellVideoVm ConfigCellVideoVm
        {
            get
            {
                return this.configCellVideoVm;
            }

            private set
            {
                this.configCellVideoVm = value;
            }
        }

        /// <summary>
        /// Возвращает или задает конфигурацию приема видеопотоков.
        /// </summary>
        public IConfigStreamSettingsVm ConfigStreamSettingsVm
        {
            get
            {
                return this.configStreamSettingsVm;
            }

            private set
            {
                this.configStreamSettingsVm = value;
            }
        }

        /// <summary>
        /// Возвращает или задает конфигурацию клавиш быстрого нажатия видеоячейки.
        /// </summary>
        public IConfigHotkeysCellVideoVm ConfigHotkeysCellVideoVm
        {
            get
            {
                return this.configHotkeysCellVideoVm;
            }

            private set
            {
                this.configHotkeysCellVideoVm = value;
            }
        }

        /// <summary>
        /// Возвращает или задает конфигурацию режима звука.
        /// </summary>
        public IConfigSoundSettingsVm ConfigSoundSettingsVm
        {
            get
            {
                return this.configSoundSettingsVm;
            }

            private set
            {
                this.configSoundSettingsVm = value;
            }
        }

        /// <summary>
        /// Возвращает или задает конфигурацию настроек кадров потокового видео.
        /// </summary>
        public IConfigSnapshotSettingsVm ConfigSnapshotSettingsVm
        {
            get
            {
                return this.configSnapshotSettingsVm;
            }

            private set
            {
                this.configSnapshotSettingsVm = value;
            }
        }

        /// <summary>
        /// Возвращает команду сохранения настроек приложения.
        /// </summary>
        public AsyncProgressCommand SaveCommand
        {
            get
            {
                // Built lazily on first access and then reused, so the page keeps one command with
                // the same execute and can-execute delegates for its lifetime.
                return this._saveCommand ?? (this._saveCommand = new AsyncProgressCommand(this.SaveInternal, this.CanSaveInternal));
            }
        }

        /// <summary>
        /// Gets the header text.
        /// </summary>
        public string Header
        {
            get
            {
                return Resources.AppMenuItemListVm_ConfigSystemVm_VideoCellParams;
            }
        }

        /// <summary>
        /// Выполняет начальную инициализацию данных модели представления.
        /// </summary>
        public void Initialization()
        {
            // Each sub-page loads its current values here. For the snapshot page this also records
            // the baseline that its CanSave compares against, so CanSave is meaningful only after
            // this call.
            this.ConfigCellVideoVm.Initialization();
            this.ConfigStreamSettingsVm.Initialization();
            this.ConfigHotkeysCellVideoVm.Initialization();
            this.ConfigSoundSettingsVm.Initialization();
            this.ConfigSnapshotSettingsVm.Initialization();
        }

        /// <summary>
        /// Проверяет возможность сохранения настроек.
        /// </summary>
        /// <returns>True, если настройки можно сохранить, иначе - false.</returns>
        private bool CanSaveInternal()
        {
            // Saving is offered when any single sub-page reports changes. It does not require all
            // of them.
            return this.ConfigCellVideoVm.CanSave || this.ConfigStreamSettingsVm.CanSave || this.ConfigHotkeysCellVideoVm.CanSave || this.ConfigSoundSettingsVm.CanSave || this.ConfigSnapshotSettingsVm.CanSave;
        }

        /// <summary>
        /// Выполняет сохранение настроек.
        /// </summary>
        private void SaveInternal()
        {
            // Only sub-pages that report changes are saved, so unchanged settings are not written
            // again. Writes happen in this order, and if one Save throws, the pages after it are
            // not saved.
            if (this.ConfigCellVideoVm.CanSave)
            {
                this.ConfigCellVideoVm.Save();
            }

            if (this.ConfigStreamSettingsVm.CanSave)
            {
                this.ConfigStreamSettingsVm.Save();
            }

            if (this.ConfigHotkeysCellVideoVm.CanSave)
            {
                this.ConfigHotkeysCellVideoVm.Save();
            }

            if (this.ConfigSoundSettingsVm.CanSave)
            {
                this.ConfigSoundSettingsVm.Save();
            }

            if (this.ConfigSnapshotSettingsVm.CanSave)
            {
                this.ConfigSnapshotSettingsVm.Save();
            }
        }

        #endregion
    }
}
