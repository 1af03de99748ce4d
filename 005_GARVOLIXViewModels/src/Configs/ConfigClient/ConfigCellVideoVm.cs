/*
 * Holds editable copies of the video cell top-panel display flags, loaded from the
 * videoCellConfiguration section of the operator config file that ConfigFileDispatcher returns,
 * and writes them back on save. Initialization must run first: it fills the eight current flags
 * from the section and then copies them into the matching _old fields as a snapshot. CanSave
 * compares the current flags with that snapshot, so it is true only when at least one flag
 * differs. Save pushes every flag into the section, saves the section to the file, takes a new
 * snapshot so CanSave turns false again, and then raises OnVideoPanelSettingChanged.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.TaskClient.Core.CustomConfigFile;
using GARVOLIX.TaskClient.Core.VideoCellConfiguration;
using GARVOLIX.ViewModels.Configs.ConfigClient.Interfaces;
using System;

namespace GARVOLIX.ViewModels.Configs.ConfigClient
{
    /// <summary>
    /// Модель представления для настроки видеоячейки на клиенте
    /// Независимо от того, подключен ли клиент к серверу или нет, настройки сохраняются в приложении
    /// </summary>
    public class ConfigCellVideoVm : ViewModelBase, IConfigCellVideoVm
    {
        #region Свойства

        /// <summary>
        /// Snapshot of the flags as last loaded or saved; CanSaveInternal compares against these
        /// fields and InitializationOldValues refreshes them.
        /// </summary>
        private bool _oldIsAllwaysTopPanel;
        private bool _oldIsServerTimeShow;
        private bool _oldIsDeviceNameShow;
        private bool _oldIsChannelNameShow;
        private bool _oldIsFrameSizeShow;
        private bool _oldIsFrameFpsShow;
        private bool _oldIsCodecShow;
        private bool _oldIsBitrateShow;
        
        /// <summary>
        /// Current edited values bound to the view; the setters raise change notification but do
        /// not touch the snapshot, so edits stay pending until Save.
        /// </summary>
        private bool _isAllwaysTopPanel;
        private bool _isServerTimeShow;
        private bool _isDeviceNameNameShow;
        private bool _isChannelNameShow;
        private bool _isFrameSizeShow;
        private bool _isFrameFpsShow;
        private bool _isCodecShow;
        private bool _isBitrateShow;

        /// <summary>
        /// Whether the top panel as a whole is shown; it maps to TopPanel.Show itself, while the
        /// other flags map to the Show of a sub-element of TopPanel.
        /// </summary>
        public bool IsAllwaysTopPanel
        {
            get { return _isAllwaysTopPanel; }
            set
            {
                _isAllwaysTopPanel = value; 
                RaisePropertyChanged("IsAllwaysTopPanel");
            }
        }

        public bool IsServerTimeShow
        {
            get { return _isServerTimeShow; }
            set
            {
                _isServerTimeShow = value;
                RaisePropertyChanged("IsServerTimeShow");
            }
        }

        public bool IsDeviceNameShow
        {
            get { return _isDeviceNameNameShow; }
            set
            {
                _isDeviceNameNameShow = value;
                RaisePropertyChanged("IsDeviceNameShow");
            }
        }

        public bool IsChannelNameShow
        {
            get { return _isChannelNameShow; }
            set
            {
                _isChannelNameShow = value;
                RaisePropertyChanged("IsChannelNameShow");
            }
        }

        public bool IsFrameSizeShow
        {
            get { return _isFrameSizeShow; }
            set
            {
                _isFrameSizeShow = value;
                RaisePropertyChanged("IsFrameSizeShow");
            }
        }

        public bool IsFrameFpsShow
        {
            get { return _isFrameFpsShow; }
            set
            {
                _isFrameFpsShow = value;
                RaisePropertyChanged("IsFrameFpsShow");
            }
        }

        public bool IsCodecShow
        {
            get { return _isCodecShow; }
            set
            {
                _isCodecShow = value;
                RaisePropertyChanged("IsCodecShow");
            }
        }
        public bool IsBitrateShow
        {
            get { return _isBitrateShow; }
            set
            {
                _isBitrateShow = value;
                RaisePropertyChanged("IsBitrateShow");
            }
        }

        /// <summary>
        /// Можно ли сохранить настройки
        /// </summary>
        public bool CanSave
        {
            // Evaluated on each read from the current and snapshot fields; nothing is cached.
            get { return CanSaveInternal(); }
        }

        #endregion

        #region Методы

        public void Initialization()
        {
            // When the dispatcher returns no operator config file, this throws
            // ArgumentNullException with the localized message from Resources.
            var operatorConfigFile = ConfigFileDispatcher.Instance.GetConfigFile<OperatorConfigFile>();
            if (operatorConfigFile == null)
            {
                throw new ArgumentNullException(Resources.ConfigCellVideoVm_NoConfigurationFileSpecified);
            }

            // The section is looked up by the fixed key videoCellConfiguration, the same key
            // SaveInternal reads and writes.
            var videoCellConfigurationSection = operatorConfigFile.GetSection<VideoCellConfigurationSection>("videoCellConfiguration");
            if (videoCellConfigurationSection == null)
            {
                throw new ArgumentNullException(Resources.ConfigCellVideoVm_NoSectionSpecified);
            }

            // Each assignment goes through its property setter, so bound views get one change
            // notification per flag.
            IsAllwaysTopPanel = videoCellConfigurationSection.TopPanel.Show;

            IsBitrateShow = videoCellConfigurationSection.TopPanel.Bitrate.Show;
            IsChannelNameShow = videoCellConfigurationSection.TopPanel.ChannelName.Show;
            IsCodecShow = videoCellConfigurationSection.TopPanel.Codec.Show;
            IsFrameFpsShow = videoCellConfigurationSection.TopPanel.FrameFps.Show;
            IsFrameSizeShow = videoCellConfigurationSection.TopPanel.FrameSize.Show;
            IsDeviceNameShow = videoCellConfigurationSection.TopPanel.DeviceName.Show;
            IsServerTimeShow = videoCellConfigurationSection.TopPanel.ServerTime.Show;
            // The snapshot is taken after all flags are set, so right after loading the current
            // and old values match and CanSave is false.
            InitializationOldValues();
        }

        public void Save()
        {
            // Writes whether or not CanSave is true; the caller decides if there is anything to
            // save.
            SaveInternal();
        }

        /// <summary>
        /// Событие, информирующее, что были изменены параметры
        /// </summary>
        public event EventHandler OnVideoPanelSettingChanged;

        #endregion

        #region Внутренние методы

        private bool CanSaveInternal()
        {
            // True when any one of the eight pairs differs; for example, toggling only IsCodecShow
            // from false to true makes the inner conjunction false and CanSave true, and toggling
            // it back makes CanSave false again.
            return !(_isAllwaysTopPanel == _oldIsAllwaysTopPanel &&
                _isServerTimeShow == _oldIsServerTimeShow &&
                _isDeviceNameNameShow == _oldIsDeviceNameShow &&
                _isChannelNameShow == _oldIsChannelNameShow &&
                _isFrameSizeShow == _oldIsFrameSizeShow &&
                _isFrameFpsShow == _oldIsFrameFpsShow &&
                _isCodecShow == _oldIsCodecShow &&
                _isBitrateShow == _oldIsBitrateShow);
        }

        private void SaveInternal()
        {
            // The file and section are fetched again on each save, using the same key as
            // Initialization.
            var operatorConfigFile = ConfigFileDispatcher.Instance.GetConfigFile<OperatorConfigFile>();
            var videoCellConfigurationSection = operatorConfigFile.GetSection<VideoCellConfigurationSection>("videoCellConfiguration");

            videoCellConfigurationSection.TopPanel.Show = IsAllwaysTopPanel;

            videoCellConfigurationSection.TopPanel.Bitrate.Show = IsBitrateShow;
            videoCellConfigurationSection.TopPanel.ChannelName.Show = IsChannelNameShow;
            videoCellConfigurationSection.TopPanel.Codec.Show = IsCodecShow;
            videoCellConfigurationSection.TopPanel.FrameFps.Show = IsFrameFpsShow;
            videoCellConfigurationSection.TopPanel.FrameSize.Show = IsFrameSizeShow;
            videoCellConfigurationSection.TopPanel.DeviceName.Show = IsDeviceNameShow;
            videoCellConfigurationSection.TopPanel.ServerTime.Show = IsServerTimeShow;

            // Persists the section under the same key it was read from.
            operatorConfigFile.Save(videoCellConfigurationSection, "videoCellConfiguration");

            // A new snapshot after saving makes CanSave report false until the next edit.
            InitializationOldValues();

            // Raised last, after the file is written and the snapshot refreshed, so handlers see
            // the saved state; skipped when nobody has subscribed.
            if (OnVideoPanelSettingChanged != null)
            {
                OnVideoPanelSettingChanged(this, EventArgs.Empty);
            }
        }

        private void InitializationOldValues()
        {
            // Copies each current flag into its snapshot field; the device name snapshot reads
            // _isDeviceNameNameShow, the backing field of IsDeviceNameShow.
            _oldIsAllwaysTopPanel = _isAllwaysTopPanel;

            _oldIsBitrateShow = _isBitrateShow;
            _oldIsChannelNameShow = _isChannelNameShow;
            _oldIsCodecShow = _isCodecShow;
            _oldIsFrameFpsShow = _isFrameFpsShow;
            _oldIsFrameSizeShow = _isFrameSizeShow;
            _oldIsDeviceNameShow = _isDeviceNameNameShow;
            _oldIsServerTimeShow = _isServerTimeShow;
        }

        #endregion
    }
}
