/*
 * Edits one channel's name, audio flag, motion-detection flag and stream RTSP links for device
 * configuration, keeping the edits apart from the channel object until GetChannel is read. The
 * constructor copies the scalar values and clones every stream, so link edits go to the clones
 * while _channel keeps the loaded values, and IsEdited compares the two. GetChannel reloads the
 * channel's properties, writes the edited values back and marks each stream whose link changed.
 * ReadRtspInfoCommand asks the channel for a link per stream type and reports failures to the view
 * through OnShowMessageBox. Name validation reaches the view through IDataErrorInfo and
 * ChannelValidator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Validator.Devices;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.ViewModels.Configs.ConfigDevices.IndividualConfig.Events;
using GARVOLIX.ViewModels.Configs.ConfigDevices.IndividualConfig.Interfaces;
using GARVOLIX.ViewModels.ProgressCommands;

namespace GARVOLIX.ViewModels.Configs.ConfigDevices.IndividualConfig
{
    /// <summary>
    /// Вью модель для настройки индивидуальных настроек для канала
    /// </summary>
    public class ConfigChannelVm : ViewModelBase, IConfigChannelVm, IDataErrorInfo
    {
        /// <summary>
        /// The original channel; the edited values are written into it only when GetChannel is
        /// read.
        /// </summary>
        private readonly clChannel _channel;
        /// <summary>
        /// Cloned copies of the channel's streams, edited by the view and by ReadRtspInfoInternal,
        /// and matched back to the originals by stream Type.
        /// </summary>
        private readonly IEnumerable<clStream> _streams;
        private readonly ChannelValidator _channelValidator = new ChannelValidator();

        private bool _canDetectMotion;
        private string _name;
        private bool _isEnableAudio;
        private Visibility _visibilityEnableAudio;

        public ConfigChannelVm(clChannel channel)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(channel, "channel");

            _channel = channel;
            Name = channel.Name;
            IsEnableAudio = channel.IsEnableAudio;
            CanDetectMotion = channel.CanDetectMotion;
            // The audio option is visible only when the channel's vendor Id equals one specific
            // MarshalVendor Id; a null vendor hides it.
            VisibilityEnableAudio = (channel.Vendor != null && channel.Vendor.Id == MarshalVendor.Sunell.Id) ? Visibility.Visible : Visibility.Collapsed;
            // ToList materializes the clones once, so Streams returns the same clone objects on
            // every read.
            _streams = channel.Streams.Select(stream => stream.Clone()).ToList();
        }

        /// <summary>
        /// Номер канала
        /// </summary>
        public int Number
        {
            get { return _channel.Number; }
        }

        /// <summary>
        /// Наименование канала
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value; 
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Перечень потоков
        /// </summary>
        public IEnumerable<clStream> Streams
        {
            get { return _streams; }
        }

        /// <summary>
        /// Можно ли слушать аудио
        /// </summary>
        public bool IsEnableAudio
        {
            get { return _isEnableAudio; }
            set
            {
                _isEnableAudio = value;
                RaisePropertyChanged("IsEnableAudio");
            }
        }

        public Visibility VisibilityEnableAudio
        {
            get { return _visibilityEnableAudio; }
            set
            {
                _visibilityEnableAudio = value;
                RaisePropertyChanged("VisibilityEnableAudio");
            }
        }

        /// <summary>
        /// Можно ли детектировать движения
        /// </summary>
        public bool CanDetectMotion
        {
            get { return _canDetectMotion; }
            set
            {
                _canDetectMotion = value;
                RaisePropertyChanged("CanDetectMotion");
            }
        }

        /// <summary>
        /// Были ли изменены настройки
        /// </summary>
        public bool IsEdited
        {
            get
            {
                // A blank or whitespace name makes this report false, even when other values have
                // changed.
                if (string.IsNullOrWhiteSpace(Name))
                {
                    return false;
                }

                foreach (var stream in Streams)
                {
                    // Each clone is matched to the loaded stream of the same Type; a missing match
                    // or a different link counts as an edit.
                    var loadedStream = _channel.Streams.FirstOrDefault(x => x.Type == stream.Type);
                    if (loadedStream == null || loadedStream.RtspLink != stream.RtspLink)
                    {
                        return true;
                    }
                }

                // When no stream differs, any difference in name (ordinal, case-sensitive
                // comparison), audio flag or motion flag counts as an edit.
                return (!string.Equals(_channel.Name, Name) || _channel.IsEnableAudio != _isEnableAudio) || (_channel.CanDetectMotion != _canDetectMotion);
            }
        }

        /// <summary>
        /// Получить измененный канал
        /// </summary>
        public clChannel GetChannel
        {
            get
            {
                // Если этого не сделать может быть ошибка при сохранении в потоки, вроде как потеря уникальности
                _channel.LoadPropertiesFromBd();

                // The edited values are written over the freshly reloaded ones, so the values from
                // this view model are the ones returned.
                _channel.Name = Name;
                _channel.IsEnableAudio = IsEnableAudio;
                _channel.CanDetectMotion = CanDetectMotion;

                foreach (var stream in _streams)
                {
                    var loadedStream = _channel.Streams.FirstOrDefault(x => x.Type == stream.Type);
                    // Only matched streams whose link changed are updated and flagged with
                    // SetEdited; clones with no stream of the same Type are skipped here.
                    if (loadedStream != null && loadedStream.RtspLink != stream.RtspLink)
                    {
                        loadedStream.RtspLink = stream.RtspLink;
                        loadedStream.SetEdited();
                    }
                }

                // Returns the same _channel instance, now modified, so each read of this property
                // reloads and rewrites it.
                return _channel;
            }
        }

        /// <summary>
        /// Команда, позволяющая считать ссылки из камеры
        /// </summary>
        public AsyncProgressCommand ReadRtspInfoCommand 
        {
            get
            {
                // Created on first read and cached in _readRtspInfoCommand, so later reads return
                // the same command instance.
                return _readRtspInfoCommand ?? (_readRtspInfoCommand = new AsyncProgressCommand(ReadRtspInfoInternal, CanReadRtspInfo));
            }
        }

        /// <summary>
        /// Обновить значения
        /// </summary>
        /// <param name="channel"></param>
        public void Update(clChannel channel)
        {
            // Refreshes the view values from another channel object; _channel itself is not
            // changed, so IsEdited still compares against the originally loaded values.
            Name = channel.Name;
            IsEnableAudio = channel.IsEnableAudio;
            CanDetectMotion = channel.CanDetectMotion;

            foreach (var stream in Streams)
            {
                // Links are copied into the clones by matching Type; a clone without a matching
                // stream keeps its current link.
                var chanelStream = channel.Streams.FirstOrDefault(s => s.Type == stream.Type);
                if (chanelStream != null)
                {
                    stream.RtspLink = chanelStream.RtspLink;
                }
            }
        }

        #region Методы

        public event EventHandler<ShowMessageBoxEventArgs> OnShowMessageBox;

        #endregion

        #region Внутренние методы

        private bool CanReadRtspInfo()
        {
            // Reading links requires the coupled device to have a vendor that is neither Unknown
            // nor Undefined.
            return _channel.CoupledDevice.Vendor != null &&
                   _channel.CoupledDevice.Vendor.Id != MarshalVendor.Unknown.Id &&
                   _channel.CoupledDevice.Vendor.Id != MarshalVendor.Undefined.Id;
        }

        private void ReadRtspInfoInternal()
        {
            foreach (var stream in Streams)
            {
                string rtspLink = null;
                // An exception from the read, or an empty or whitespace link, shows one message
                // and stops the loop; links already read for earlier streams stay in their clones.
                try
                {
                    rtspLink = _channel.GetRtspLink(stream.Type);
                }
                catch (Exception)
                {
                    RaiseShowMessageBox();
                    break;
                }
                if (!string.IsNullOrWhiteSpace(rtspLink))
                {
                    stream.RtspLink = rtspLink;
                }
                else
                {
                    RaiseShowMessageBox();
                    break;
                }
            }
            // Makes WPF re-query CanExecute on commands after the links change.
            CommandManager.InvalidateRequerySuggested();
        }

        private void RaiseShowMessageBox()
        {
            // With no subscribers the failure produces no message.
            if (OnShowMessageBox != null)
            {
                OnShowMessageBox(this, new ShowMessageBoxEventArgs(Resources.ConfigChannelVm_CantGetRtspLinks));
            }
        }

        public string this[string columnName]
        {
            // Every column name gets the result of validating Name; WPF treats a null or empty
            // string as valid and anything else as the error text.
            get { return _channelValidator.ValidateName(Name); }
        }

        public string Error
        {
            // Null means there is no object-level error; validation happens only through the
            // indexer.
            get { return null; }
        }

        #endregion

        private AsyncProgressCommand _readRtspInfoCommand;
    }
}
