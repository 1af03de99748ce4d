/*
 * Keeps an in-memory perimeter of devices and their channels, mutates it under one lock object,
 * and reports every change through events. Load rebuilds the list from a supplied loader. Add, the
 * Update overloads, Remove and UpdateStatus merge single entities, while Update(MarshalPerimeter)
 * reconciles a whole server snapshot. Update, Remove and UpdateStatus return early while a load is
 * running, and events are raised synchronously while the lock is still held. Subclasses can veto
 * changes and hook into adds and removes through CanChangePerimeter, BeforeAdd and AfterRemove.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Nodes.ClientServer;
using GARVOLIX.MarshalObjects.NodePerimeter.PerimeterEventArgs;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.Exceptions;

namespace GARVOLIX.MarshalObjects.NodePerimeter
{
    public abstract class NodeSystemPerimeter : INodeSystemPerimeter
    {
        private readonly MarshalPerimeter _perimeter = new MarshalPerimeter();
        public MarshalPerimeter Perimeter
        {
            get
            {
                return _perimeter;
            }
        }

        /// <summary>
        /// Set false and then true by Load; volatile so other threads see the flags without taking
        /// the lock.
        /// </summary>
        protected volatile bool _isLoaded;
        public bool IsLoaded
        {
            get
            {
                return _isLoaded;
            }
        }
        /// <summary>
        /// True only inside Load; the single-entity Update, Remove and UpdateStatus overloads check
        /// it and silently drop their input meanwhile.
        /// </summary>
        protected volatile bool _isLoading;

        /// <summary>
        /// The clear runs under the lock but the loop does not; each Add takes the lock itself.
        /// Adds pass false, so no per-device Add events are raised and OnLoaded is the one
        /// notification. If actionLoad throws, the finally block still marks the perimeter loaded,
        /// but the exception skips OnLoaded.
        /// </summary>
        public virtual void Load(bool isNeedConnected = true, Func<List<MarshalDevice>> actionLoad = null)
        {
            try
            {
                _isLoaded = false;
                _isLoading = true;
                // Clear is taken under _lockObject.
                lock (_lockObject)
                {
                    _perimeter.Devices.Clear();
                }

                if (actionLoad != null)
                {
                    List<MarshalDevice> devices = actionLoad.Invoke();

                    foreach (MarshalDevice device in devices)
                    {
                        Add(device, false);
                    }
                }
            }
            finally
            {
                _isLoaded = true;
                _isLoading = false;
            }

            if (OnLoaded != null)
            {
                OnLoaded(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Add does not check _isLoading, which is what lets Load fill the list. It does not check
        /// for duplicates either, so adding the same Guid twice stores two entries.
        /// </summary>
        public virtual void Add(MarshalDevice mDevice, bool isRaiseEventAdd = true)
        {
            var lockTaken = false;
            try
            {
                Monitor.Enter(_lockObject, ref lockTaken);

                if (!CanChangePerimeter(mDevice))
                {
                    return;
                }
                // Back-links each channel to its owner; RaisePerimeterChanged in
                // Update(MarshalChannel) later reads CoupledDevice.
                foreach (MarshalChannel channel in mDevice.Channels)
                {
                    channel.CoupledDevice = mDevice;
                }
                // BeforeAdd runs before the device is visible in the list and inside the lock.
                BeforeAdd(mDevice);
                Perimeter.Devices.Add(mDevice);

                if (isRaiseEventAdd)
                {
                    RaisePerimeterChanged(mDevice, PerimeterState.Add);
                }
            }
            finally
            {
                if (lockTaken) Monitor.Exit(_lockObject);
            }
        }

        /// <summary>
        /// A null snapshot is ignored. The others are applied under the lock by UpdateInternal.
        /// </summary>
        public virtual void Update(MarshalPerimeter perimeter)
        {
            if (perimeter != null)
            {
                var lockTaken = false;
                try
                {
                    Monitor.Enter(_lockObject, ref lockTaken);
                    UpdateInternal(perimeter, Perimeter);
                }
                finally
                {
                    if (lockTaken) Monitor.Exit(_lockObject);
                }
            }
        }
        /// <summary>
        /// Only a change of Name or AssignedRecordFolderGuid raises events: first the channel
        /// event, then an Update for the owning device. The audio, record, pre-record, stream and
        /// motion settings are copied on every call without any event.
        /// </summary>
        public void Update(MarshalChannel mEntity)
        {
            if (_perimeter == null || mEntity == null || _isLoading)
            {
                return;
            }
            var lockTaken = false;
            try
            {
                Monitor.Enter(_lockObject, ref lockTaken);
                // GetChannel throws BusinessLogicException for an empty Guid. The finally block
                // still releases the lock.
                MarshalChannel channel = GetChannel(mEntity.Guid);
                if (channel != null)
                {
                    if (!channel.Name.Equals(mEntity.Name) ||
                        channel.AssignedRecordFolderGuid != mEntity.AssignedRecordFolderGuid)
                    {
                        channel.Name = mEntity.Name;
                        channel.AssignedRecordFolderGuid = mEntity.AssignedRecordFolderGuid;

                        RaiseChannelChanged(channel);
                        RaisePerimeterChanged(channel.CoupledDevice, PerimeterState.Update);
                    }
                    channel.IsEnableAudio = mEntity.IsEnableAudio;
                    channel.RecordSettings = mEntity.RecordSettings;
                    channel.PreRecordSettings = mEntity.PreRecordSettings;
                    channel.Streams = mEntity.Streams;
                    channel.CanDetectMotion = mEntity.CanDetectMotion;
                }
            }
            finally
            {
                if (lockTaken) Monitor.Exit(_lockObject);
            }
        }

        /// <summary>
        /// The device is matched by its server id and Guid. Status is not compared or copied here;
        /// UpdateStatus handles that.
        /// </summary>
        public void Update(MarshalDevice mEntity)
        {
            if (_perimeter == null || mEntity == null || _isLoading)
            {
                return;
            }

            var lockTaken = false;
            try
            {
                Monitor.Enter(_lockObject, ref lockTaken);
                MarshalDevice device = GetDevice(mEntity.Server.ServerId, mEntity.Guid);

                // A channel-count difference only counts when the incoming list is non-empty. A
                // null or empty incoming Channels list never changes the stored channels.
                if (device != null && (!device.Name.Equals(mEntity.Name) ||
                                       !device.Ip.Equals(mEntity.Ip) ||
                                       device.Port != mEntity.Port ||
                                       device.RtspPort != mEntity.RtspPort ||
                                       device.HttpPort != mEntity.HttpPort ||
                                       !device.Login.Equals(mEntity.Login) ||
                                       !device.Password.Equals(mEntity.Password) ||
                                       device.VendorId != mEntity.VendorId ||
                                       (mEntity.Channels != null && mEntity.Channels.Count > 0 && device.Channels.Count != mEntity.Channels.Count) ||
                                      (mEntity.Onvif != null && device.Onvif != null && mEntity.Onvif.UrlDeviceService != null && !mEntity.Onvif.UrlDeviceService.Equals(device.Onvif.UrlDeviceService))))
                {
                    device.Name = mEntity.Name;
                    device.Ip = mEntity.Ip;
                    device.Port = mEntity.Port;
                    device.HttpPort = mEntity.HttpPort;
                    device.RtspPort = mEntity.RtspPort;
                    device.Login = mEntity.Login;
                    device.Password = mEntity.Password;
                    device.DeviceTypeId = mEntity.DeviceTypeId;
                    device.DeviceType = mEntity.DeviceType;
                    // Vendor is derived by casting the numeric VendorId to the MarshalVendor enum.
                    device.Vendor = (MarshalVendor)mEntity.VendorId;
                    device.VendorId = mEntity.VendorId;
                    device.ModelName = mEntity.ModelName;
                    device.SerialNo = mEntity.SerialNo;
                    device.AlarmInPortNum = mEntity.AlarmInPortNum;
                    device.AlarmOutPortNum = mEntity.AlarmOutPortNum;
                    device.Onvif = mEntity.Onvif;
                    if (mEntity.Channels != null && mEntity.Channels.Count > 0)
                    {
                        // Example: stored channels {a,b,c,d}, incoming {a,c}. The stored count is
                        // larger, so b and d are removed and each raises a channel event. If the
                        // stored count is equal or smaller, the else branch only appends incoming
                        // channels with unseen Guids and removes nothing.
                        if (device.Channels.Count > mEntity.Channels.Count)
                        {
                            var deletedChannels = device.Channels.Where(x => !(mEntity.Channels.Select(y => y.Guid). Contains(x.Guid))).ToList();
                            foreach (var deletedChannel in deletedChannels)
                            {
                                device.Channels.Remove(deletedChannel);
                                RaiseChannelChanged(deletedChannel);
                            }
                            
                        }
                        else
                        {
                            var newChannels = mEntity.Channels.Where(x => !device.Channels.Select(y => y.Guid).Contains(x.Guid)).ToList();
                            foreach (var newChannel in newChannels)
                            {
                                // New channels are the incoming instances themselves, re-pointed
                                // at the stored device before they are added.
                                newChannel.CoupledDevice = device;
                                device.Channels.Add(newChannel);
                                RaiseChannelChanged(newChannel);
                            }
                        }
                        
                    }
                    
                    RaisePerimeterChanged(device, PerimeterState.Update);
                }
            }
            finally
            {
                if (lockTaken) Monitor.Exit(_lockObject);
            }
        }

        /// <summary>
        /// Runs only if CanChangePerimeter allows it. RemoveInternal takes the same lock again,
        /// which works because Monitor locks are re-entrant for the owning thread.
        /// </summary>
        public void Remove(MarshalDevice mEntity)
        {
            if (_perimeter == null || mEntity == null || _isLoading)
            {
                return;
            }
            var lockTaken = false;
            try
            {
                Monitor.Enter(_lockObject, ref lockTaken);

                if (!CanChangePerimeter(mEntity))
                {
                    return;
                }
                RemoveInternal(Perimeter.Devices, mEntity);
            }
            finally
            {
                if (lockTaken) Monitor.Exit(_lockObject);
            }
        }

        /// <summary>
        /// The device is matched by Guid alone, not by server. The event carries the caller's
        /// device object, not the stored one.
        /// </summary>
        public void UpdateStatus(MarshalDevice device)
        {
            if (_perimeter == null || device == null || _isLoading)
            {
                return;
            }
            var lockTaken = false;
            try
            {
                Monitor.Enter(_lockObject, ref lockTaken);
                MarshalDevice selectedDevice = Perimeter.Devices.FirstOrDefault(d => d.Guid == device.Guid);
                if (selectedDevice != null && selectedDevice.Status != device.Status)
                {
                    selectedDevice.Status = device.Status;
                    RaisePerimeterDeviceStatusChanged(device);
                }
            }
            finally
            {
                if (lockTaken) Monitor.Exit(_lockObject);
            }
        }

        /// <summary>
        /// Returns a snapshot copy taken without the lock, so callers can iterate it while the
        /// perimeter changes.
        /// </summary>
        public virtual List<MarshalDevice> GetDevices()
        {
            return Perimeter.Devices.ToList();
        }

        /// <summary>
        /// Filters a snapshot by ServerId; a device with a null Server would throw here.
        /// </summary>
        public virtual List<MarshalDevice> GetDevices(string serverId)
        {
            return Perimeter.Devices.ToList().Where(dev => dev.Server.ServerId == serverId).ToList();
        }

        /// <summary>
        /// Rejects Guid.Empty up front and returns null when there is no match.
        /// </summary>
        public MarshalDevice GetDevice(string serverId, Guid guid)
        {
            if (guid == Guid.Empty)
                throw new BusinessLogicException(NodePerimeterResources.NodeSystemPerimeter_EmptyIdDevice);

            return GetDevice(_perimeter.Devices, serverId, guid);
        }

        /// <summary>
        /// Searches channels across all servers and returns the first with this Guid.
        /// </summary>
        public MarshalChannel GetChannel(Guid guid)
        {
            if (guid == Guid.Empty)
            {
                throw new BusinessLogicException(NodePerimeterResources.NodeSystemPerimeter_EmptyGuidChannel);
            }
            return _perimeter.Devices.SelectMany(d => d.Channels).FirstOrDefault(ch => ch.Guid == guid);
        }

        /// <summary>
        /// Unlike GetChannel(Guid), this overload does not reject Guid.Empty.
        /// </summary>
        public MarshalChannel GetChannel(string serverId, Guid guid)
        {
            return GetChannel(_perimeter.Devices, serverId, guid);
        }

        /// <summary>
        /// Guards every change to _perimeter.Devices. Subclasses can lock on it to stay consistent
        /// with these methods.
        /// </summary>
        protected readonly object _lockObject = new object();

        #region Events

        public event EventHandler<PerimeterChangedEventArgs> OnPerimeterChanged;
        public event EventHandler<PerimeterChannelChangedEventArgs> OnPerimeterChannelChanged;
        public event EventHandler<PerimeterDeviceStatusChangedEventArgs> OnPerimeterDeviceStatusChanged;
        public event EventHandler OnLoaded;

        /// <summary>
        /// Reads device.Server.ServerId, so any device passed here needs a non-null Server.
        /// Handlers run on the calling thread while _lockObject is held.
        /// </summary>
        protected virtual void RaisePerimeterChanged(MarshalDevice device, PerimeterState state)
        {
            if (OnPerimeterChanged != null)
            {
                var newPerimeterEvent = new PerimeterChanged(device.Server.ServerId, device, state);
                OnPerimeterChanged(this, new PerimeterChangedEventArgs(newPerimeterEvent));
            }
        }


        protected virtual void RaiseChannelChanged(MarshalChannel channel)
        {
            if (OnPerimeterChannelChanged != null)
            {
                var newPerimeterEvent = new PerimeterChannelEvent(channel);
                OnPerimeterChannelChanged(this, new PerimeterChannelChangedEventArgs(newPerimeterEvent));
            }
        }

        protected virtual void RaisePerimeterDeviceStatusChanged(MarshalDevice device)
        {
            if (OnPerimeterDeviceStatusChanged != null)
            {
                var newPerimeterEvent = new PerimeterDeviceStatusChanged(device);
                OnPerimeterDeviceStatusChanged(this, new PerimeterDeviceStatusChangedEventArgs(newPerimeterEvent));
            }
        }
        #endregion

        /// <summary>
        /// Hook that lets a subclass veto Add and Remove. When it returns false the call is a
        /// silent no-op.
        /// </summary>
        protected virtual bool CanChangePerimeter(MarshalDevice device)
        {
            return true;
        }

        protected virtual void BeforeAdd(MarshalDevice mDevice)
        {
        }

        /// <summary>
        /// Matches by Guid only. The event is raised with the device the caller passed, while
        /// AfterRemove receives the stored instance that was actually removed.
        /// </summary>
        public void RemoveInternal(List<MarshalDevice> devices, MarshalDevice device)
        {
            var lockTaken = false;
            try
            {
                Monitor.Enter(_lockObject, ref lockTaken);

                MarshalDevice selectedDevice =
                    devices.FirstOrDefault(
                        dev => dev.Guid == device.Guid);

                if (selectedDevice != null)
                {
                    devices.Remove(selectedDevice);

                    RaisePerimeterChanged(device, PerimeterState.Remove);

                    AfterRemove(selectedDevice);
                }
            }
            finally
            {
                if (lockTaken) Monitor.Exit(_lockObject);
            }
        }

        protected virtual void AfterRemove(MarshalDevice mDevice)
        {
        }

        /// <summary>
        /// The order matters: deleting first keeps UpdatePerimeter from comparing devices that are
        /// about to go, and adding last keeps new devices out of the update pass.
        /// </summary>
        private void UpdateInternal(MarshalPerimeter perimeter, MarshalPerimeter current)
        {
            DeleteFromPerimeter(perimeter, current);
            UpdatePerimeter(perimeter, current);
            AddToPerimeter(perimeter, current);
        }

        /// <summary>
        /// Matches by Guid and Server equality and copies only the device name and status. Channel
        /// name and schedule are copied too, and each differing field raises its own channel event,
        /// so a channel whose name and schedule both changed raises two.
        /// </summary>
        private void UpdatePerimeter(MarshalPerimeter perimeter, MarshalPerimeter current)
        {
            foreach (
                MarshalDevice currentDevice in
                    current.Devices)
            {
                MarshalDevice device =
                    perimeter.Devices.
                        FirstOrDefault(pd => pd.Guid == currentDevice.Guid && pd.Server.Equals(currentDevice.Server));
                if (device == null)
                {
                    continue;
                }
                if (!currentDevice.Name.Equals(device.Name))
                {
                    currentDevice.Name = device.Name;
                    RaisePerimeterChanged(currentDevice,
                        PerimeterState.Update);
                }
                if (currentDevice.Status != device.Status)
                {
                    currentDevice.Status = device.Status;
                    RaisePerimeterDeviceStatusChanged(currentDevice);
                }


                foreach (MarshalChannel currentChannel in currentDevice.Channels)
                {
                    MarshalChannel channel = device.Channels.FirstOrDefault(pd => pd.Guid == currentChannel.Guid);
                    if (channel == null)
                    {
                        continue;
                    }
                    if (!currentChannel.Name.Equals(channel.Name))
                    {
                        currentChannel.Name = channel.Name;
                        RaiseChannelChanged(currentChannel);
                    }
                    if (!currentChannel.ScheduleGuid.Equals(channel.ScheduleGuid))
                    {
                        currentChannel.ScheduleGuid = channel.ScheduleGuid;
                        RaiseChannelChanged(currentChannel);
                    }
                }
            }
        }

        /// <summary>
        /// Incoming devices not found by Guid and Server are appended as the same instances. Unlike
        /// Add, this path does not call CanChangePerimeter or BeforeAdd and does not set the
        /// channels' CoupledDevice.
        /// </summary>
        private void AddToPerimeter(MarshalPerimeter perimeter, MarshalPerimeter current)
        {
            foreach (MarshalDevice device in perimeter.Devices)
            {
                MarshalDevice currentDevice = current.Devices.FirstOrDefault(d => d.Guid == device.Guid && d.Server.Equals(device.Server));
                if (currentDevice == null)
                {
                    current.Devices.Add(device);
                    RaisePerimeterChanged(device, PerimeterState.Add);
                }
            }
        }

        /// <summary>
        /// Deletion is scoped to one server. That server is taken from the snapshot, or else from
        /// its first device's Server. Example: snapshot for server S holds A,B; current holds A,B,C
        /// for S and D for T. Only C is removed, and D is kept.
        /// </summary>
        private void DeleteFromPerimeter(MarshalPerimeter perimeter, MarshalPerimeter current)
        {
            MarshalConfigServer server = perimeter.Server;
            if (server == null)
            {
                MarshalDevice device = perimeter.Devices.FirstOrDefault();
                if (device != null)
                {
                    server = device.Server;
                }
            }
            // Devices with a null Server are never deletion candidates here.
            List<MarshalDevice> curPerimeter = current.Devices.Where(d => d.Server != null && d.Server.Equals(server)).ToList();
            var curDevicesToDelete = curPerimeter.Select(device =>
                new {device, exist = perimeter.Devices.FirstOrDefault(d => d.Guid == device.Guid)})
                .Where(b => b.exist == null).Select(b => b.device).ToList();
            foreach (MarshalDevice delDevice in curDevicesToDelete)
            {
                current.Devices.Remove(delDevice);
                RaisePerimeterChanged(delDevice, PerimeterState.Remove);
            }
        }

        /// <summary>
        /// Repeats the empty-Guid check so that this overload throws on its own too.
        /// </summary>
        private MarshalDevice GetDevice(List<MarshalDevice> devices, string serverId, Guid guid)
        {
            if (guid == Guid.Empty)
                throw new BusinessLogicException(NodePerimeterResources.NodeSystemPerimeter_EmptyIdDevice);

            return devices.FirstOrDefault(dev => dev.Guid == guid && dev.Server.ServerId == serverId);
        }

        /// <summary>
        /// Matches server by ServerId and then takes the first channel with this Guid among that
        /// server's devices; returns null when none match.
        /// </summary>
        private MarshalChannel GetChannel(List<MarshalDevice> devices, string serverId, Guid guid)
        {
            return devices.Where(dev => dev.Server.ServerId == serverId).SelectMany(d => d.Channels).FirstOrDefault(ch => ch.Guid == guid);
        }
    }
}
