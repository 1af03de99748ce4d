/*
 * Models a network device that is reached through one or more connections made by a vendor
 * factory, tracks its status from those connections, and builds its channel list once a connection
 * comes up. StartAuthorize or StartReconnect leads to StartLogin, which wires a new connection's
 * events so that Device_ConnectionEstablished fills attributes and calls
 * InitializeDeviceAndChannels. That step either creates channels and raises
 * InitializationCompleted, or reinitialises existing channels. Channel names are then read on a
 * background thread, and AuthorizationCompleted reports success, login failure or either of two
 * timer timeouts. _deviceInitializationLockObject guards the initialised flag shared by logins and
 * Logout, and a one-shot timer re-enters StartReconnect.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Timers;
using NLog;
using GARVOLIX.MarshalObjects.Marshal;
using Timer = System.Timers.Timer;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Base for vendor devices; subclasses supply the factory, model and settings lookups and error
    /// classification. Connections and channels are excluded from serialization and rebuilt empty
    /// in OnDeserialized.
    /// </summary>
    [Serializable]
    public abstract class Device : IDevice, INotifyPropertyChanged
    {
        private Guid _guid;
        private int _id;
        private DateTime? _additionDate;
        private DateTime? _removalDate;
        private bool _isDisconnected;

        #region Event Declaration

        public event EventHandler Disconnect;

        public event EventHandler Reconnect;

        public event EventHandler VideoStreamLost;

        public event EventHandler VideoStreamRecovery;

        public event EventHandler<DeviceStatusChangedEventArgs> DeviceStatusChanged;

        #endregion

        #region Protected Event Declaration

        protected virtual void OnDisconnect()
        {
            var handler = Disconnect;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        protected virtual void OnReconnect()
        {
            var handler = Reconnect;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised with the stream, not the device, as sender, so handlers must not cast the sender
        /// to Device.
        /// </summary>
        protected internal virtual void OnVideoStreamLost(IStream sender)
        {
            var handler = VideoStreamLost;
            if (handler != null) handler(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Like OnVideoStreamLost, the sender passed to handlers is the stream.
        /// </summary>
        protected internal virtual void OnVideoStreamRecovery(IStream sender)
        {
            var handler = VideoStreamRecovery;
            if (handler != null) handler(sender, EventArgs.Empty);
        }

        protected virtual void OnDeviceStatusChanged(DeviceStatusChangedEventArgs deviceStatusChangedEventArgs)
        {
            var handler = DeviceStatusChanged;
            if (handler != null) {handler(this, deviceStatusChangedEventArgs);}
        }

        #endregion

        protected static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #region Abstract methods and propertis

        protected abstract SdkImplementor Imp { get; }

        public abstract MarshalVendor Vendor { get; }

        public abstract bool PtzEnabled { get; }

        /// <summary>
        /// Source of every DeviceConnection and Channel this class creates, in StartLogin, Login
        /// and StartFillChannels.
        /// </summary>
        public abstract VendorFactory Factory { get; }

        /// <summary>
        /// Read as a flags value: StartCreateReserveConnectionsForAllStreams opens one extra
        /// connection per flag set here, apart from MainStream and JpgSnapshot.
        /// </summary>
        public abstract StreamTypes ExtraStreamNum { get; }

        public abstract DeviceTypes DeviceType { get; }

        #endregion

        #region Private Fields

        private string _ip;
        private int _port;
        private string _userName;
        private string _password;
        private string _name;
        private string _modelNameFromDb;
        /// <summary>
        /// Set once a connection has been processed in Device_ConnectionEstablished or by
        /// Authorize, and cleared by Logout; while set, StartLogin does not subscribe to the new
        /// connection's events.
        /// </summary>
        private bool _isDeviceInitialized;

        /// <summary>
        /// Starts at 30; the setter ignores negative values.
        /// </summary>
        private int _authAttemptInternal = 30;
        /// <summary>
        /// Starts at 3; the setter ignores negative values.
        /// </summary>
        private int _maxReconnectionAttempts = 3;
        
        /// <summary>
        /// Created on first use in StartFillChannels and reused afterwards, so its 10 s interval is
        /// fixed.
        /// </summary>
        private Timer _channelInitializationTimeoutTimer;
        /// <summary>
        /// Created on first successful initialization and reused, so its interval keeps the channel
        /// count seen at that first creation.
        /// </summary>
        private Timer _channelNamesUpdateTimeoutTimer;
        
        private byte _alarmInPortNum;
        private byte _alarmOutPortNum;
        private byte _channelNum;
        private byte[] _serial;
        private string _message;

        /// <summary>
        /// Not serialized, so OnDeserialized must recreate it; the same applies to _channels.
        /// </summary>
        [NonSerialized] 
        private List<DeviceConnection> _deviceConnections = new List<DeviceConnection>();
        [NonSerialized] 
        private ObservableCollection<IChannel> _channels = new ObservableCollection<IChannel>();

        internal object LockObject = new object();
        /// <summary>
        /// Kept so that the channel-names timeout handler can abort the thread if it is still
        /// running.
        /// </summary>
        private Thread _channelUpdateThread;
        /// <summary>
        /// A new device reports NotAvailable until a connection's status is copied in through
        /// ConnectionOnPropertyChanged.
        /// </summary>
        private DeviceStatuses _status = DeviceStatuses.NotAvailable;
        private object _deviceInitializationLockObject = new object();
        /// <summary>
        /// One-shot timer whose Elapsed handler calls StartReconnect; StartReconnectAttempts
        /// restarts it.
        /// </summary>
        private readonly Timer _reconnectTimer;
        /// <summary>
        /// Makes channel-name updates run one at a time when StartUpdateChannelNames is called
        /// again before the previous thread ends.
        /// </summary>
        readonly object _lockUpdateChannelNameObject = new object();
        #endregion

        protected Device(string ipAddress, int port, string userName, string password, Guid guid)
        {
            // An empty Guid means no identity was given, so a new one is generated instead.
            _guid = guid == Guid.Empty ? Guid.NewGuid() : guid;
            _ip = ipAddress;
            _port = port;
            _userName = userName;
            _password = password;
            // AutoReset is false, so each Start yields a single StartReconnect after 30 s, not a
            // repeating retry.
            _reconnectTimer = new Timer
                              {
                                  AutoReset = false, 
                                  Interval = InitialReconnectInterval,
                              };
            _reconnectTimer.Elapsed += ReconnectTimerOnElapsed;
        }

        private void ReconnectTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // Runs on a thread-pool thread, concurrently with any caller that is logging in or
            // out.
            StartReconnect();
        }

        [OnDeserialized()]
        private void OnDeserialized(StreamingContext streamingContext)
        {
            // Deserialization does not run field initialisers, so without these lines both
            // collections would be null and every enumeration would throw.
            _deviceConnections = new List<DeviceConnection>();
            _channels = new ObservableCollection<IChannel>();
        }

        #region Device Public Propertys

        public string IP
        {
            get { return _ip; }
            set { _ip = value; }
        }

        public string Mac { get; set; }

        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public Guid DeviceGuid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        public DateTime? AdditionDate
        {
            get { return _additionDate; }
            set { _additionDate = value; }
        }

        public DateTime? RemovalDate
        {
            get { return _removalDate; }
            set { _removalDate = value; }
        }

        /// <summary>
        /// The device id is the IP address, so two devices with the same IP share an id.
        /// </summary>
        public string DeviceId
        {
            get { return IP; }
        }

        public DeviceStatuses Status
        {
            get { return _status; }
            set
            {
                // Setting the current value again returns early, so no status or property events
                // fire for repeats.
                if (_status == value)
                    return;
                var oldValue = _status;
                _status = value;
                OnDeviceStatusChanged(new DeviceStatusChangedEventArgs(_status, oldValue));
                OnPropertyChanged("Status");
                // Reconnect is raised only on the change to Connected while IsDisconnected is set;
                // the flag is cleared first so later changes do not raise it again.
                if (IsDisconnected && _status == DeviceStatuses.Connected)
                {
                    IsDisconnected = false;
                    OnReconnect();
                }
            }
        }

        public string Message
        {
            get { return _message; }
            protected set
            {
                _message = value;
                OnPropertyChanged("Message");
            }
        }

        public bool HasLocalRecords { get { return false; } }

        public int AuthAttemptInternal
        {
            get { return _authAttemptInternal; }
            set
            {
                // Negative values are ignored and the previous value is kept.
                if (value >= 0)
                    _authAttemptInternal = value;
            }
        }

        public int MaxReconnectionAttempts
        {
            get { return _maxReconnectionAttempts; }
            set
            {
                if (value >= 0)
                    _maxReconnectionAttempts = value;
            }
        }
        
        #endregion

        #region Device internal Propertys

        /// <summary>
        /// Returns the live list, not a copy; StartLogin, Login and Logout change it while callers
        /// may be enumerating it.
        /// </summary>
        public IEnumerable<DeviceConnection> DeviceConnections
        {
            get { return _deviceConnections; }
        }

        public IEnumerable<IChannel> Channels
        {
            get { return _channels; }
        }

        public byte AlarmInPortNum
        {
            get { return _alarmInPortNum; }
            set { _alarmInPortNum = value; }
        }

        public byte AlarmOutPortNum
        {
            get { return _alarmOutPortNum; }
            protected set { _alarmOutPortNum = value; }
        }

        public byte ChannelNum
        {
            get { return _channelNum; }
            protected set { _channelNum = value; }
        }

        public byte[] Serial
        {
            get { return _serial; }
            protected set { _serial = value; }
        }

        public string Name
        {
            // With no name set, or after setting null, the IP address is returned instead.
            get { return _name ?? IP; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");                
            }
        }

        public string ModelName
        {
            get
            {
                // Any exception from the subclass lookup falls back to the value last stored
                // through the setter, which is null if it was never set.
                try
                {
                    return GetModelName();
                }
                catch (Exception)
                {
                    return _modelNameFromDb;
                }
                
            }

            set { _modelNameFromDb = value; }
        }

        protected abstract string GetModelName();

        protected bool IsDisconnected { get { return _isDisconnected; } set { _isDisconnected = value; } }

        protected abstract string GetDeviceName();

        protected abstract bool IsAutorizationError(int error);

        protected abstract bool IsDeviceAccountLockedError(int error);

        protected abstract void FillDeviceAttributesFromConnectionStructures(DeviceConnection deviceConnection);

        #endregion

        /// <summary>
        /// Synchronous login path: it logs in only when no connection exists, then initialises; it
        /// is marked obsolete, and device status is not updated by this route.
        /// </summary>
        [Obsolete("В связи с переходом на асинхронный логин статусы устройства при данном подключении не обновляется")]
        public void Authorize()
        {
            if (!DeviceConnections.Any())
            {
                Login();
            }
            InitializeDeviceAndChannels();
            _isDeviceInitialized = true;
        }

        /// <summary>
        /// Any exception from settings, name or channel setup is not rethrown; the message is
        /// stored and a failed AuthorizationCompleted is raised with error code 0.
        /// </summary>
        protected void InitializeDeviceAndChannels()
        {
            try
            {
                GetDeviceSettings();
                Name = GetDeviceName();
                // The first run creates the channels; later runs keep the same channel objects,
                // reinitialise them and refresh their names.
                if (!Channels.Any())
                    StartFillChannels();
                else
                {
                    InitChannels();
                }
            }
            catch (Exception e)
            {
                Message = e.Message;
                var authCompletedEventArgs = new AuthorizationCompletedEventArgs(this, false, 0, null, false, false);
                OnAuthorizationCompleted(authCompletedEventArgs);
            }
        }

        /// <summary>
        /// Stop before Start restarts the countdown, so repeated calls push the reconnect back by
        /// another full 30 s.
        /// </summary>
        protected void StartReconnectAttempts()
        {
            _reconnectTimer.Stop();
            _reconnectTimer.Start();
        }

        /// <summary>
        /// Returns at once while a login is in progress; otherwise it logs out and then restarts
        /// the existing connections, or creates a new one if none are left.
        /// </summary>
        public void StartReconnect()
        {
            if (Status == DeviceStatuses.Connecting)
                return;

            Logout();

            if (DeviceConnections.Any())
            {
                var firstConnection = DeviceConnections.First();
                // Removing before adding keeps a single subscription however often reconnect runs;
                // only the first connection's status and message reach the device.
                firstConnection.PropertyChanged -= ConnectionOnPropertyChanged;
                firstConnection.PropertyChanged += ConnectionOnPropertyChanged;

                foreach(var connection in DeviceConnections)
                    connection.StartLogin();
            }
            else
            {
                InitializationCompleted -= DeviceOnInitializationCompleted;
                InitializationCompleted += DeviceOnInitializationCompleted;
                StartLogin();
            }
            
        }

        /// <summary>
        /// Unlike StartReconnect, this always creates a new connection after logging out, and
        /// performOnlyOneAttempt is passed to that connection.
        /// </summary>
        public void StartAuthorize(bool performOnlyOneAttempt = false)
        {
            Logout();
            InitializationCompleted -= DeviceOnInitializationCompleted;
            InitializationCompleted += DeviceOnInitializationCompleted;
            StartLogin(performOnlyOneAttempt);
        }

        /// <summary>
        /// On success, starts the names timeout and the names update; on failure, reports a
        /// channel-fill timeout that gives the expected and filled channel counts.
        /// </summary>
        private void DeviceOnInitializationCompleted(object sender, InitializationCompletedEventArgs initializationCompletedEventArgs)
        {
            var device = sender as Device;
            if (device == null) return;

            if (initializationCompletedEventArgs.IsSuccessfull)
            {
                if (_channelNamesUpdateTimeoutTimer == null)
                {
                    // Allows 7 s plus 3 s per channel; for example 4 channels gives 7000 + 12000 =
                    // 19000 ms.
                    var timeout = 7000 + ChannelNum*3000;
                    _channelNamesUpdateTimeoutTimer = new Timer
                                                      {
                                                          Interval = timeout,
                                                          AutoReset = false
                                                      };
                    _channelNamesUpdateTimeoutTimer.Elapsed += ChannelNamesUpdateTimeoutTimerOnElapsed;
                }
  
                _channelNamesUpdateTimeoutTimer.Start();
                device.ChannelNamesUpdated -= DeviceOnChannelNamesUpdated;
                device.ChannelNamesUpdated += DeviceOnChannelNamesUpdated;
                // Starts the background names thread; DeviceOnChannelNamesUpdated or the timeout
                // handler then raises AuthorizationCompleted.
                device.StartUpdateChannelNames();

                return;
            }
            var authCompletedEventArgs = new AuthorizationCompletedEventArgs(this, false, 0, string.Format("Таймаут ожидания заполнения списка каналов устройства: \nожидалось {0} каналов, заполнено {1} каналов", ChannelNum, Channels.Count()), false, false);
            OnAuthorizationCompleted(authCompletedEventArgs);
        }

        /// <summary>
        /// Names were not read in time: the update thread is aborted and a failed
        /// AuthorizationCompleted is raised.
        /// </summary>
        private void ChannelNamesUpdateTimeoutTimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            if(_channelUpdateThread != null)
                _channelUpdateThread.Abort();
            var authCompletedEventArgs = new AuthorizationCompletedEventArgs(this, false, 0, "Таймаут обновления имен каналов устройства", false, false);
            OnAuthorizationCompleted(authCompletedEventArgs);
        }

        /// <summary>
        /// Stopping the timer first keeps the timeout handler from also reporting failure after
        /// this success.
        /// </summary>
        private void DeviceOnChannelNamesUpdated(object sender, EventArgs e)
        {
            if (_channelNamesUpdateTimeoutTimer != null)
                _channelNamesUpdateTimeoutTimer.Stop();
            var authCompletedEventArgs = new AuthorizationCompletedEventArgs(this, true, 0, null, false, false);
            OnAuthorizationCompleted(authCompletedEventArgs);
        }

        public event EventHandler<AuthorizationCompletedEventArgs> AuthorizationCompleted;

        public event EventHandler<InitializationCompletedEventArgs> InitializationCompleted;

        public event EventHandler ChannelNamesUpdated;

        protected virtual void OnChannelNamesUpdated()
        {
            var handler = ChannelNamesUpdated;
            if (handler != null) handler(this, EventArgs.Empty);
        }


        protected virtual void OnInitializationCompleted(InitializationCompletedEventArgs eventArgs)
        {
            var handler = InitializationCompleted;
            if (handler != null) handler(this, eventArgs);
        }

        protected virtual void OnAuthorizationCompleted(AuthorizationCompletedEventArgs authCompletedEventArgs)
        {
            var handler = AuthorizationCompleted;
            if (handler != null) handler(this, authCompletedEventArgs);
        }

        /// <summary>
        /// The connection is added to the list before the lock. Events are wired only while the
        /// device is not yet initialised, so extra stream connections opened later do not drive
        /// device status or initialization.
        /// </summary>
        public DeviceConnection StartLogin(bool performOnlyOneAttempt = false)
        {
            var deviceConnection = Factory.CreateConnection(this);
            _deviceConnections.Add(deviceConnection);
            lock (_deviceInitializationLockObject)
            {
                if (!_isDeviceInitialized)
                {
                    deviceConnection.PropertyChanged += ConnectionOnPropertyChanged;
                    deviceConnection.ConnectionEstablished -= Device_ConnectionEstablished;
                    deviceConnection.ConnectionEstablished += Device_ConnectionEstablished;
                    // The flag is passed on as 1 or 0.
                    deviceConnection.PerformOnlyOneAttempt = performOnlyOneAttempt ? 1 : 0;
                }
            }

            deviceConnection.StartLogin();
            return deviceConnection;
        }

        /// <summary>
        /// Copies a connection's Message, and its Status as described below, into the device.
        /// </summary>
        private void ConnectionOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            var connection = sender as DeviceConnection;
            if (connection == null) return;

            switch (propertyChangedEventArgs.PropertyName)
            {
                case "Status":
                    // Any status other than NotAvailable is copied through. NotAvailable is copied
                    // only when every connection is NotAvailable or Connecting; for example, with
                    // one Connected connection and another that drops, the device stays Connected.
                    if (connection.Status != DeviceStatuses.NotAvailable
                        || (connection.Status == DeviceStatuses.NotAvailable && 
                        DeviceConnections.All(deviceConnection => deviceConnection.Status == DeviceStatuses.NotAvailable || deviceConnection.Status == DeviceStatuses.Connecting)))
                    {
                        Status = connection.Status;
                    }

                    break;
                case "Message":
                    Message = connection.Message;
                    break;
            }
        }

        /// <summary>
        /// Handles a finished login attempt on a connection that StartLogin subscribed to.
        /// </summary>
        protected void Device_ConnectionEstablished(object sender, EventArgs e)
        {
            var deviceConnection = sender as DeviceConnection;
            if (deviceConnection == null) return;
            if (!deviceConnection.IsOnline)
            {
                // A failed login is reported with the connection's error code, and the subclass
                // decides whether that code is an authorization error or a locked account.
                var authCompletedEventArgs = new AuthorizationCompletedEventArgs(this, false, deviceConnection.Error, deviceConnection.Message, IsAutorizationError(deviceConnection.Error), IsDeviceAccountLockedError(deviceConnection.Error));
                OnAuthorizationCompleted(authCompletedEventArgs);
                return;
            }

            lock (_deviceInitializationLockObject)
            {
                // On a repeat connection success is reported at once; the attributes, alarm
                // subscription and channel setup below still run again.
                if (_isDeviceInitialized)
                {
                    var authCompletedEventArgs = new AuthorizationCompletedEventArgs(this, true, 0, null, false, false);
                    OnAuthorizationCompleted(authCompletedEventArgs);
                }

                FillDeviceAttributesFromConnectionStructures(deviceConnection);
                deviceConnection.SubscribeToAlarm();
                InitializeDeviceAndChannels();
                _isDeviceInitialized = true;
            }

            // Runs outside the lock, after initialization has finished.
            StartCreateReserveConnectionsForAllStreams();
        }

        private void StartCreateReserveConnectionsForAllStreams()
        {
            // Proceeds only while at most one connection exists, so reserve connections are opened
            // once and not on every later connection.
            if(DeviceConnections.Count() > 1)
                return;

            // MainStream and JpgSnapshot are skipped; each other StreamTypes value whose flag is
            // set in ExtraStreamNum gets its own StartLogin.
            foreach (StreamTypes streamType in Enum.GetValues(typeof(StreamTypes)))
            {
                if (streamType == StreamTypes.JpgSnapshot)
                    continue;
                if (streamType == StreamTypes.MainStream)
                    continue;

                if (ExtraStreamNum.HasFlag(streamType))
                    StartLogin();
            }
            
        }

        public abstract List<string> GetChannelNames();

        /// <summary>
        /// Only Channel instances are reinitialised; other IChannel implementations are skipped,
        /// and the name refresh reports success through DeviceOnChannelNamesUpdated.
        /// </summary>
        private void InitChannels()
        {
            foreach (var channel in Channels)
            {
                var ch = channel as Channel;
                if(ch != null)
                    ch.Init();
            }
            ChannelNamesUpdated -= DeviceOnChannelNamesUpdated;
            ChannelNamesUpdated += DeviceOnChannelNamesUpdated;
            StartUpdateChannelNames();
        }

        protected abstract void GetDeviceSettings();

        /// <summary>
        /// Logs in synchronously to check the device and then logs out while keeping the connection
        /// in the list; exceptions from Login reach the caller.
        /// </summary>
        public void TestConnection()
        {
            Login();
            Logout(false);
        }

        /// <summary>
        /// Creates a main-stream channel for each enabled index in a single pass and then raises
        /// InitializationCompleted(true) directly; the 10 s timer started here covers the time this
        /// setup takes.
        /// </summary>
        private void StartFillChannels()
        {
            if (_channelInitializationTimeoutTimer == null)
            {
                _channelInitializationTimeoutTimer = new Timer
                                                     {
                                                         Interval = 10000,
                                                         AutoReset = false,
                                                     };
                _channelInitializationTimeoutTimer.Elapsed += ChannelInitializationTimeoutTimerOnElapsed;
            }
            
            _channelInitializationTimeoutTimer.Start();
            for (var i = 0; i < ChannelNum; i++)
            {
                if (!ChannelIsEnabled(i))
                    continue;
                var ch = Factory.CreateChannel(this, GetChannelNumberBySuccessionOrder(i), Guid.Empty, StreamTypes.MainStream);
                _channels.Add(ch);
                ch.Init();
            }
            // ChannelNum becomes the number of channels actually created; for example 8 slots with
            // 2 disabled gives 6.
            ChannelNum = (byte)_channels.Count;
            OnInitializationCompleted(new InitializationCompletedEventArgs(true));
        }

        /// <summary>
        /// Hook for subclasses to skip channel slots; the base enables every slot.
        /// </summary>
        protected virtual bool ChannelIsEnabled(int channelNum)
        {
            return true;
        }

        /// <summary>
        /// Hook that maps a zero-based position to the device's channel number; the base uses the
        /// position itself.
        /// </summary>
        protected virtual int GetChannelNumberBySuccessionOrder(int orderNum)
        {
            return orderNum;
        }

        /// <summary>
        /// Reports success only when the channel count matches ChannelNum at the moment the timer
        /// fires.
        /// </summary>
        private void ChannelInitializationTimeoutTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            OnInitializationCompleted(new InitializationCompletedEventArgs(ChannelNum == Channels.Count()));
        }

        /// <summary>
        /// Reads the names on a new named thread and raises ChannelNamesUpdated from that thread,
        /// not the caller's.
        /// </summary>
        public void StartUpdateChannelNames()
        {
            _channelUpdateThread = new Thread(() =>
            {
                lock (_lockUpdateChannelNameObject)
                {
                    List<string> channelNames;
                    try
                    {
                        channelNames = GetChannelNames();
                    }
                    catch
                    {
                        // If reading names throws, each channel gets a default name built from its
                        // zero-based index.
                        channelNames = null;    
                    }
                    // ChannelNum is recomputed from the channel list; a names list shorter than
                    // that count makes the indexing below throw on this thread.
                    ChannelNum = (byte)Channels.Count();
                    for (var i = 0; i < ChannelNum; i++)
                    {
                        var ch = Channels.ElementAt(i) as Channel;
                        if(ch != null)
                            ch.InitializeChannelNameFromDevice(channelNames != null ? channelNames[i] : string.Format("Канал {0}", i));
                    }
                    OnChannelNamesUpdated();
                }
            }){Name = string.Format("device {0} channels update", IP)};
            _channelUpdateThread.Start();
        }

        /// <summary>
        /// Same as Logout(false): connections stay in the list unless one is still connecting.
        /// </summary>
        public void Close()
        {
            Logout();
        }

        /// <summary>
        /// Synchronous login; the connection is added to the list only after Login returns, so a
        /// throwing Login adds nothing.
        /// </summary>
        internal virtual DeviceConnection Login()
        {
            var connection = Factory.CreateConnection(this);
            connection.Login();
            AddDeviceConnection(connection);
            return connection;
        }

        protected void AddDeviceConnection(DeviceConnection deviceConnection)
        {
            _deviceConnections.Add(deviceConnection);
        }

        /// <summary>
        /// Works on a snapshot of the connections so the list can be cleared while iterating it.
        /// </summary>
        public void Logout(bool whetherRemoveConnections = false)
        {
            var connections = DeviceConnections.ToList();
            var removeConnections = whetherRemoveConnections;
            lock(_deviceInitializationLockObject)
            {
                // Active streams are aborted only when the device as a whole is Connected.
                if (Status == DeviceStatuses.Connected)
                {
                    foreach (var channel in Channels)
                    {
                        foreach (var stream in channel.Streams.OfType<Stream>().Where(stream => stream.Status == StreamStatuses.Active))
                        {
                            stream.AbortGettingFrameData();
                        }
                    }
                }

                foreach (var connection in connections)
                {
                    // A connection still connecting cannot be logged out, so the whole list is
                    // cleared; for example Logout(false) with one Connecting connection still
                    // leaves the list empty.
                    if (connection.Status == DeviceStatuses.Connecting)
                    {
                        removeConnections = true;
                    }
                    else
                        if (connection.Status == DeviceStatuses.Connected && connection.IsOnline)
                            connection.Logout();
                    // Unsubscribing keeps a connection that is removed or later restarted from
                    // still driving the device's status.
                    connection.PropertyChanged -= ConnectionOnPropertyChanged;
                }

                if (removeConnections)
                    _deviceConnections.Clear();
                // Cleared so that the next StartLogin subscribes to its connection's events and
                // runs initialization again.
                _isDeviceInitialized = false;
            }
        }

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// Returns the IP and the port joined by a colon.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}:{1}", IP, Port);
        }
        
        /// <summary>
        /// Delay in milliseconds (30 s) between StartReconnectAttempts and the StartReconnect that
        /// follows it.
        /// </summary>
        private const int InitialReconnectInterval = 30000;
    } 
}
