/*
 * Edits one device channel: the constructor copies its name and audio flag into bindable
 * properties, and IDataErrorInfo validates Name. IsEdited compares the edits with the wrapped
 * channel, and GetChannel writes them back into it. VisibilityEnableAudio shows the audio option
 * only for channels from one vendor.
 */
using System.ComponentModel;
using System.Windows;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Validator;
using GARVOLIX.ViewModels.Configs.ConfigDevices.Interfaces;
using GARVOLIX.Client.Device;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices
{
    public class ConfigChannelVm : ViewModelBase, IConfigChannelVm, IDataErrorInfo
    {
        /// <summary>
        /// Ссылка на редактируемый канал
        /// </summary>
        private readonly clChannel _channel;

        #region Name

        private string _name;
        /// <summary>
        /// Название камеры
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;

                RaisePropertyChanged("Name");
            }
        }
        #endregion

        #region EnableAudio
        private bool _isEnableAudio;
        /// <summary>
        /// Включена ли передача аудио с камеры
        /// </summary>
        public bool IsEnableAudio
        {
            get
            {
                return _isEnableAudio;
            }
            set
            {
                _isEnableAudio = value;

                RaisePropertyChanged("IsEnableAudio");
            }
        }
        #endregion

        #region VisibilityEnableAudio

        private Visibility _visibilityEnableAudio;
        public Visibility VisibilityEnableAudio
        {
            get
            {
                return _visibilityEnableAudio;
            }
            set
            {
                _visibilityEnableAudio = value;

                RaisePropertyChanged("VisibilityEnableAudio");
            }
        }

        #endregion

        #region IsEdited
        /// <summary>
        /// Была ли отредактирована камера
        /// </summary>
        public bool IsEdited
        {
            get
            {
                // True when the name (ordinal, case-sensitive) or the audio flag differs; a name
                // changed and then changed back counts as unedited.
                return !(string.Equals(_channel.Name, Name) && _channel.IsEnableAudio == _isEnableAudio);
            }
        }
        #endregion

        #region Channel
        public clChannel GetChannel
        {
            get
            {
                // This getter has side effects: it reloads the channel first and then overwrites
                // Name and IsEnableAudio, so the reload cannot undo the edits while other reloaded
                // properties are kept. Every read repeats both steps.
                _channel.LoadPropertiesFromBd();

                _channel.Name = Name;
                _channel.IsEnableAudio = IsEnableAudio;
                
                return _channel;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Only "Name" is validated; any other column returns null, which means no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case ("Name"):
                        return ValidateName();
                }
                return null;
            }
        }

        public string Error
        {
            // There is no object-level error; only the per-property indexer reports problems.
            get { return null; }
        }
        #endregion

       #region Private methods
        private string ValidateName()
        {
            // The first failing check returns its resource message, in this order: null, empty or
            // whitespace, invalid symbols, no letter or digit. Null means valid, so "   " stops at
            // the first check.
            if ((string.IsNullOrEmpty(Name)) || (string.IsNullOrWhiteSpace(Name)))
            {
                return Resources.FieldIsEmptyNotWhiteSpace;
            }

            if (ValidateHelper.IsMatchInvalidSymbols(Name))
            {
                return Resources.ValidationErrorPattern;
            }

            if (!ValidateHelper.IsMatchAtLeastOneLetterOrNumber(Name))
            {
                return Resources.AtLeastOneLetterOrNumber;
            }

            return null;
        }
        #endregion

        public ConfigChannelVm(clChannel channel)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(channel, "channel");
            _channel = channel;

            Name = channel.Name;
            IsEnableAudio = channel.IsEnableAudio;

            // Visible only when the channel has a vendor whose Id equals one specific
            // MarshalVendor id; a null vendor collapses the option.
            VisibilityEnableAudio = (channel.Vendor != null) && (channel.Vendor.Id == MarshalVendor.Sunell.Id)
                ? Visibility.Visible
                : Visibility.Collapsed;
        }
    }
}
