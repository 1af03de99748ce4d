/*
 * View model for pan-tilt-zoom control of a single channel. LoadAsync first runs CheckPtzEnabled
 * on a worker task, which checks the user's rights and then the device's PTZ support, with the
 * device answer kept in the client cache. A continuation then fills the preset and tour number
 * lists, selects their first entries and reads the speed range and the current speed. Commands and
 * the move methods pass the channel's server and Guid to clPtz. Dispose cancels the shared token,
 * which stops loading between steps. On ONVIF channels, preset numbers are shown one higher than
 * the device's and lowered again when sent.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client;
using GARVOLIX.Client.DataCaching;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Helper;
using GARVOLIX.Client.Ptz;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Ptz;
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.ViewModels.Ptz
{
    public class PtzVm : ViewModelBase, IPtzVm, IDisposable
    {
        #region FIELDS

        #region injection

        /// <summary>
        /// Resolved from the IoC container when the object is built. CheckPtzOnDevice uses it to
        /// remember each channel's PTZ answer.
        /// </summary>
        private readonly IClientCache _cache = IoCClient.Instance.Get<IClientCache>();

        /// <summary>
        /// Stays null when the constructor gets no channel, in which case CheckPtzEnabled reports
        /// PTZ as unavailable.
        /// </summary>
        private readonly clChannel _channel;

        #endregion

        #region states

        /// <summary>
        /// Passed to the check task and tested between every loading step in LoadAsync. Dispose
        /// cancels it.
        /// </summary>
        private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();
        private bool _isDisposing;
        private bool _isLoadingPtz;
        /// <summary>
        /// Holds the device error until a check succeeds, at which point CheckPtzEnabled sets it to
        /// null.
        /// </summary>
        private string _errorMessage = Resources.PtzVm_DeviceError;

        #endregion

        #region collections

        // LoadAsync fills them on a worker thread; their notices reach the bound combo boxes on the UI thread.
        private readonly AsyncObservableCollection<int>
            _ptzPresetNumberCollection = new AsyncObservableCollection<int>();

        private readonly AsyncObservableCollection<int> _ptzTourNumberCollection = new AsyncObservableCollection<int>();

        #endregion

        #region view model properties

        /// <summary>
        /// Set once in the constructor from the channel's vendor id. It gates
        /// IsMousePtzButtonVisible.
        /// </summary>
        private readonly bool _isPtzMouse;
        private bool _isMousePtzOperationsActivated;
        private bool _isPtzEnabled;
        private byte _maxPtzSpeed;
        private byte _minPtzSpeed;
        /// <summary>
        /// The preset option starts selected; the tour and scan options start unselected.
        /// </summary>
        private bool _isPtzPresetRadioBtnChecked = true;
        private bool _isPtzTourRadioBtnChecked;
        private bool _isPtzScanRadioBtnChecked = false;
        private int _selectedPtzPresetNumber;
        private int _selectedPtzTourNumber;
        private byte _ptzSpeed;

        #endregion

        #region ptz overall states

        /// <summary>
        /// These two flags are changed only by the start and stop command methods. They decide
        /// which of each start/stop pair can execute.
        /// </summary>
        private bool _isPtzLineScanInProgress;
        private bool _isPtzTourInProgress;

        #endregion

        #region commands

        private DelegateCommand _ptzGoToPresetCommand;
        private DelegateCommand _ptzLineScanStartCommand;
        private DelegateCommand _ptzLineScanStopCommand;
        private DelegateCommand _ptzTourStartCommand;
        private DelegateCommand _ptzTourStopCommand;

        #endregion
        #region event handlers

        /// <summary>
        /// Raised by OnMouseOperationsChanged each time IsMousePtzOperationsActivated is set.
        /// </summary>
        public event EventHandler<MouseOperationsArgs> OnMouseActivated;

        #endregion

        #endregion

        #region constructor

        /// <summary>
        /// With a null channel, only the channel error is set. _channel stays null and _isPtzMouse
        /// stays false.
        /// </summary>
        public PtzVm(clChannel channel)
        {
            if (channel == null)
            {
                ErrorMessage = Resources.PtzVm_ChannelError;
                return;
            }

            _channel = channel;
            // Vendor is read without a null check, so the channel passed in must carry one.
            _isPtzMouse = channel.Vendor.Id == MarshalVendor.Dahua.Id;
        }

        #endregion

        #region properties

        public string ErrorMessage{
            get { return _errorMessage; }
            // Private setter, so only the check logic changes the message the view shows.
            private set { _errorMessage = value; RaisePropertiesChanged("ErrorMessage"); }
        }

        #region view model interface

        public bool IsMousePtzOperationsActivated
        {
            get { return _isMousePtzOperationsActivated; }
            // Raises the change and the event on every set, even when the value is unchanged.
            set
            {
                _isMousePtzOperationsActivated = value;
                RaisePropertyChanged("IsMousePtzOperationsActivated");
                OnMouseOperationsChanged();
            }
        }

        /// <summary>
        /// Set true at the start of CheckPtzEnabled and again inside LoadAsync's continuation. Each
        /// finally block resets it, so between the two steps it is briefly false.
        /// </summary>
        public bool IsLoadingPtz
        {
            get { return _isLoadingPtz; }
            set
            {
                if (_isLoadingPtz == value)
                    return;

                _isLoadingPtz = value;
                RaisePropertyChanged("IsLoadingPtz");
            }
        }

        /// <summary>
        /// Computed value with no field of its own. The IsPtzEnabled setter raises its change
        /// notice, since it depends on both flags.
        /// </summary>
        public bool IsMousePtzButtonVisible {
            get { return _isPtzMouse && IsPtzEnabled;  }
        }

        public bool IsPtzEnabled
        {
            get { return _isPtzEnabled; }
            // Raises IsMousePtzButtonVisible as well, because that value is derived from this one.
            private set { _isPtzEnabled = value;
                RaisePropertyChanged(() => IsPtzEnabled);
                RaisePropertyChanged(() => IsMousePtzButtonVisible);
            }
        }

        public IEnumerable<int> PtzPresetNumberCollection
        {
            get { return _ptzPresetNumberCollection; }
        }

        public IEnumerable<int> PtzTourNumberCollection
        {
            get { return _ptzTourNumberCollection; }
        }

        public bool IsPtzPresetRadioBtnChecked
        {
            get { return _isPtzPresetRadioBtnChecked; }
            set
            {
                _isPtzPresetRadioBtnChecked = value;
                RaisePropertyChanged("IsPtzPresetRadioBtnChecked");
            }
        }

        public bool IsPtzTourRadioBtnChecked
        {
            get { return _isPtzTourRadioBtnChecked; }
            set
            {
                _isPtzTourRadioBtnChecked = value;
                RaisePropertyChanged("IsPtzTourRadioBtnChecked");
            }
        }

        public bool IsPtzScanRadioBtnChecked
        {
            get { return _isPtzScanRadioBtnChecked; }
            set
            {
                _isPtzScanRadioBtnChecked = value;
                RaisePropertyChanged("IsPtzScanRadioBtnChecked");
            }
        }

        public int SelectedPtzPresetNumber
        {
            get { return _selectedPtzPresetNumber; }
            set
            {
                _selectedPtzPresetNumber = value;
                RaisePropertyChanged("SelectedPtzPresetNumber");
            }
        }

        public int SelectedPtzTourNumber
        {
            get { return _selectedPtzTourNumber; }
            set
            {
                _selectedPtzTourNumber = value;
                RaisePropertyChanged("SelectedPtzTourNumber");
            }
        }

        public byte MinPtzSpeed
        {
            get { return _minPtzSpeed; }
            private set
            {
                _minPtzSpeed = value;
                RaisePropertyChanged("MinPtzSpeed");
            }
        }

        public byte MaxPtzSpeed
        {
            get { return _maxPtzSpeed; }
            private set
            {
                _maxPtzSpeed = value;
                RaisePropertyChanged("MaxPtzSpeed");
            }
        }

        public byte PtzSpeed
        {
            get { return _ptzSpeed; }
            // Every assignment sends the speed to the device, including the one in LoadAsync. That
            // means the speed just read from the device is written back once.
            set
            {
                _ptzSpeed = value;

                clPtz.SetPtzSpeed(_channel.Server, _channel.Guid, _ptzSpeed);

                RaisePropertyChanged("PtzSpeed");
            }
        }

        #endregion

        #region commands

        /// <summary>
        /// Created on first access and reused after that. Going to a preset has no can-execute
        /// check, unlike the tour and scan commands.
        /// </summary>
        public DelegateCommand PtzGoToPresetCommand
        {
            get
            {
                return _ptzGoToPresetCommand ??
                       (_ptzGoToPresetCommand = new DelegateCommand(PtzGoToPreset));
            }
        }

        public DelegateCommand PtzTourStartCommand
        {
            get
            {
                return _ptzTourStartCommand ??
                       (_ptzTourStartCommand = new DelegateCommand(PtzTourStart, CanExecutePtzTourStart));
            }
        }

        public DelegateCommand PtzTourStopCommand
        {
            get
            {
                return _ptzTourStopCommand ??
                       (_ptzTourStopCommand = new DelegateCommand(PtzTourStop, CanExecutePtzTourStop));
            }
        }

        public DelegateCommand PtzLineScanStartCommand
        {
            get
            {
                return _ptzLineScanStartCommand ?? (_ptzLineScanStartCommand =
                                                    new DelegateCommand(PtzLineScanStart, CanExecutePtzLineScanStart));
            }
        }

        public DelegateCommand PtzLineScanStopCommand
        {
            get
            {
                return _ptzLineScanStopCommand ??
                       (_ptzLineScanStopCommand = new DelegateCommand(PtzLineScanStop, CanExecutePtzLineScanStop));
            }
        }

        #endregion

        #endregion

        #region public-api

        /// <summary>
        /// Passes the view's move parameters straight to the device for this channel.
        /// </summary>
        public void PtzMoveOperationStart(PtzParams ptzParams)
        {
            clPtz.PtzMoveOperationStart(_channel.Server, _channel.Guid, ptzParams);
        }

        public void PtzMoveOperationStop(PtzDirection ptzDirectionCommand)
        {
            clPtz.PtzMoveOperationStop(_channel.Server, _channel.Guid, ptzDirectionCommand);
        }

        /// <summary>
        /// Sets IsLoadingPtz on the caller's thread, then runs the check on a task bound to
        /// _tokenSource's token. Returns false with the account error when PTZ rights are missing
        /// or the user may not use this channel. Otherwise it asks CheckPtzOnDevice, then sets
        /// IsPtzEnabled and either clears ErrorMessage or restores the device error.
        /// </summary>
        public Task<bool> CheckPtzEnabled()
        {
            IsLoadingPtz = true;
            return Task<bool>.Factory.StartNew(() =>
                {
                    try
                    {
                        if (_channel == null)
                        {
                            IsPtzEnabled = false;
                            return false;
                        }

                        if (!Helpers.UserSecurityOperationsHelper.IsPtzAvailable || !CurrentUserHelper.IsAllowChannel(_channel.Guid))
                        {
                            IsPtzEnabled = false;
                            ErrorMessage = Resources.PtzVm_AccountError;
                            return false;
                        }

                        bool available;
                        // utilisation d'un lock pour eviter le dispose et l'annulation au meme moment 
                        lock (_tokenSource)
                        {
                            // The device check, and with it the cache read or remote call, runs
                            // while holding the lock on _tokenSource.
                            available = CheckPtzOnDevice();
                        }
                        
                        IsPtzEnabled = available;
                        ErrorMessage = available ? null : Resources.PtzVm_DeviceError; ;
                        return available;
                    }
                    finally
                    {
                        IsLoadingPtz = false;
                    }
                }, _tokenSource.Token);
        }

        // propage une exception si l'operation a ete annule
        public Task<bool> LoadAsync()
        {
            // The continuation gets no token, so it runs even when the check was cancelled or
            // failed. Reading task.Result then rethrows that as an AggregateException, which
            // faults the returned task. ExecuteSynchronously runs it on the thread that finished
            // the check.
            return CheckPtzEnabled()
                .ContinueWith(task =>
                    {
                        IsLoadingPtz = true;
                        try
                        {
                            // Stops here, without loading lists or speeds, when the check reported
                            // PTZ unavailable.
                            if (!task.Result)
                            {
                                return false;
                            }

                            // Each cancellation check sits before a remote call, so Dispose stops
                            // loading at the next step boundary with an
                            // OperationCanceledException.
                            _tokenSource.Token.ThrowIfCancellationRequested();

                            // chargement des numero des presets
                            foreach (var presetNumber in
                                clPtz.GetPresetNumbers(_channel.Server, _channel.Guid))
                            {
                                var res = presetNumber;
                                var isOnvif = IsOnvif(_channel);
                                // On ONVIF channels the device number is raised by one for
                                // display, so device preset 0 is shown as 1. PtzGoToPreset
                                // subtracts the one again.
                                _ptzPresetNumberCollection.Add(isOnvif ? res + 1 : res);
                            }

                            _tokenSource.Token.ThrowIfCancellationRequested();

                            // recuperation des numeros des tours
                            foreach (var tourNumber in
                                clPtz.GetTourNumbers(_channel.Server, _channel.Guid))
                            {
                                var res = tourNumber;
                                // Tour numbers are added as the device reports them, with no
                                // shift.
                                _ptzTourNumberCollection.Add(res);
                            }

                            // selection des premieres valeur disponibles
                            if (_ptzPresetNumberCollection.Count > 0)
                            {
                                // With an empty list the selection keeps its default of 0.
                                SelectedPtzPresetNumber = _ptzPresetNumberCollection[0];
                            }

                            if (_ptzTourNumberCollection.Count > 0)
                            {
                                SelectedPtzTourNumber = _ptzTourNumberCollection[0];
                            }

                            _tokenSource.Token.ThrowIfCancellationRequested();
                            // Reads the speed range for the view before the current speed is
                            // assigned.
                            MinPtzSpeed =
                                clPtz.PtzMinSpeed(_channel.Server,
                                          _channel.Guid);

                            _tokenSource.Token.ThrowIfCancellationRequested();
                            MaxPtzSpeed =
                                clPtz.PtzMaxSpeed(_channel.Server,
                                          _channel.Guid);

                            _tokenSource.Token.ThrowIfCancellationRequested();
                            // Assigning through the property notifies the view and also sends this
                            // value back to the device.
                            PtzSpeed =
                                clPtz.GetPtzSpeed(_channel.Server,
                                          _channel.Guid);
                            return true;
                        }
                        finally
                        {
                            IsLoadingPtz = false;
                        }
                    }, TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// A second call returns at once. Setting IsPtzEnabled to false also hides the mouse
        /// button. The token source is cancelled and disposed only if it has not already been
        /// cancelled.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposing)
                return;

            _isDisposing = true;
            IsPtzEnabled = false;
            if (!_tokenSource.IsCancellationRequested)
            {
                _tokenSource.Cancel();
                _tokenSource.Dispose();
            }
        }

        #endregion

        #region command methods

        #region PTZ GO To Preset

        /// <summary>
        /// Maps the shown number back to the device's numbering: on ONVIF, shown preset 3 is sent
        /// as 2. Other vendors send it unchanged.
        /// </summary>
        private void PtzGoToPreset()
        {
            var preset = SelectedPtzPresetNumber;
            if (IsOnvif(_channel))
            {
                preset -= 1;
            }
            clPtz.PtzGoToPreset(_channel.Server, _channel.Guid, preset);
        }

        #endregion

        #region PTZ Tour methods

        private bool CanExecutePtzTourStart()
        {
            return !_isPtzTourInProgress;
        }

        /// <summary>
        /// Marks the tour as running before sending the start, which lets stop execute and blocks a
        /// second start.
        /// </summary>
        private void PtzTourStart()
        {
            _isPtzTourInProgress = true;
            clPtz.PtzTourStart(_channel.Server, _channel.Guid, SelectedPtzTourNumber);
        }

        private bool CanExecutePtzTourStop()
        {
            return _isPtzTourInProgress;
        }

        /// <summary>
        /// Clears the flag before sending the stop, so start can execute again even if the device
        /// call throws.
        /// </summary>
        private void PtzTourStop()
        {
            _isPtzTourInProgress = false;
            clPtz.PtzTourStop(_channel.Server, _channel.Guid);
        }

        #endregion

        #region PTZ Line Scan methods

        private bool CanExecutePtzLineScanStart()
        {
            return !_isPtzLineScanInProgress;
        }

        /// <summary>
        /// Same pattern as the tour: the flag is set first, then the device is told to start the
        /// line scan.
        /// </summary>
        private void PtzLineScanStart()
        {
            _isPtzLineScanInProgress = true;
            clPtz.PtzLineScanStart(_channel.Server, _channel.Guid);
        }

        private bool CanExecutePtzLineScanStop()
        {
            return _isPtzLineScanInProgress;
        }

        /// <summary>
        /// Clears the scan flag, then sends the stop to the device.
        /// </summary>
        private void PtzLineScanStop()
        {
            _isPtzLineScanInProgress = false;
            clPtz.PtzLineScanStop(_channel.Server, _channel.Guid);
        }

        #endregion

        #endregion

        #region process methods

        /// <summary>
        /// The key combines a fixed prefix with the channel Guid, so each channel has its own
        /// entry. On a cache miss the device is asked and the answer is stored. Any later call that
        /// reaches the same cache reuses the stored answer without asking the device again.
        /// </summary>
        private bool CheckPtzOnDevice()
        {
            if (_channel == null)
                return false;

            // recuperation de la valeur ptz sur le device
            // recuperation du cache 
            var keyCache = "PtzVm_CheckPtzOnDevice" + _channel.Guid;

            // on recherche dans le cache
            bool available;
            if (!_cache.Get(keyCache, out available))
            {
                available = clPtz.CheckPtzEnable(_channel.Server, _channel.Guid);
                _cache.Put(keyCache, available);
            }
            return available;
        }

        /// <summary>
        /// Passes the current activation flag to subscribers. Nothing is raised when there are
        /// none.
        /// </summary>
        private void OnMouseOperationsChanged()
        {
            if (OnMouseActivated != null)
            {
                OnMouseActivated(this, new MouseOperationsArgs(_isMousePtzOperationsActivated));
            }
        }


        /// <summary>
        /// Compares only vendor ids. Both preset-number conversions rely on this check.
        /// </summary>
        private bool IsOnvif(clChannel channel)
        {
            return channel.Vendor.Id == MarshalVendor.Onvif.Id;
        }

        #endregion
    }
}
