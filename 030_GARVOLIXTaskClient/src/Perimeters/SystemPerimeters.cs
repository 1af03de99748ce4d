/*
 * Holds the client's device and channel perimeter as a single shared instance built on
 * NodeSystemPerimeter. It is fed from three sources: a load started through LoadAsync, perimeter
 * snapshots passed to Update, and PerimeterChanged or PerimeterChannelChanged events from its
 * EventProducer subscription. GetDevices blocks until the base flag _isLoaded is set, and Clear
 * resets that flag. Stream status changes reach listeners through OnPerimeterStreamStatusChanged.
 */
namespace GARVOLIX.TaskClient.Perimeters
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using GARVOLIX.MarshalObjects.Marshal.Device;
	using GARVOLIX.MarshalObjects.Marshal.Nodes;
	using GARVOLIX.MarshalObjects.Marshal.Nodes.ClientServer;
	using GARVOLIX.MarshalObjects.NodePerimeter;
	using GARVOLIX.MarshalObjects.Tasks.Events;
	using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
	using GARVOLIX.MarshalObjects.Utils;
	using GARVOLIX.Task.Core.Tasks.Events;
	using GARVOLIX.TaskClient.Core;
	using GARVOLIX.TaskClient.Perimeters.PerimeterEventArgs;

	public class SystemPerimeters : NodeSystemPerimeter, ISystemPerimeters, IEventConsumer, IDisposable
	{
		#region Fields

		public static readonly SystemPerimeters Instance = new SystemPerimeters();

		private readonly EventSubscription _eventProducer;

		#endregion Fields

		#region Constructors

		protected SystemPerimeters() : base()
		{
			// Because the subscription is made in the constructor, the singleton receives events
			// from its first use. Dispose releases this subscription.
			_eventProducer = EventProducer.Instance.Subscribe(this);
		}

		#endregion Constructors

		#region Events

        public event EventHandler<PerimeterStreamStatusChangedEventArgs> OnPerimeterStreamStatusChanged;

		#endregion Events

		#region Methods

		#region Internal

        /// <summary>
        /// Method Load and get channels.
        /// </summary>
        /// <param name="actionLoad">Function to get content.</param>
        public Task LoadAsync(Func<List<MarshalDevice>> actionLoad)
        {
            // Runs Load(false, actionLoad) on a thread-pool task. Awaiting the returned Task tells
            // the caller when the load has finished.
            return Task.Factory.StartNew(() => Load(false, actionLoad));
        }

        public bool HasChannel(string serverId, List<Guid> channels)
        {
            return HasChannel(Perimeter.Devices, serverId, channels);
        }

		#endregion Internal

		#region Public

		public override List<MarshalDevice> GetDevices()
		{
			// Polls every 100 ms until the perimeter is loaded, so a caller blocks indefinitely if
			// no load ever completes.
			while (!_isLoaded){Thread.Sleep(100);}
			return base.GetDevices();
		}

		public override List<MarshalDevice> GetDevices(string serverId)
		{
			while (!_isLoaded) { Thread.Sleep(100); }
			return base.GetDevices(serverId);
		}

        public override void Update(MarshalPerimeter perimeter)
        {
            // A null snapshot, or one that arrives before loading, is dropped rather than queued.
            if (!_isLoaded || perimeter == null)
            {
                return;
            }

	        foreach (var device in perimeter.Devices)
            {
                // A device from the configuration server replaces the stored device and its
                // channels. A device from any other server only refreshes its status. For such a
                // device, only RecordSettings is copied, and only onto a channel already known by
                // its Guid.
                if (perimeter.Server.ServerId == ClientParameters.ConfigurationServerId)
                {
                    base.Update(device);
                }
                base.UpdateStatus(device);
	            foreach (var channel in device.Channels)
	            {
                    if (perimeter.Server.ServerId == ClientParameters.ConfigurationServerId)
                    {
                        base.Update(channel);
                    }
                    else
                    {
                        var ch = GetChannel(channel.Guid);
                        if (ch != null)
                        {
                            ch.RecordSettings = channel.RecordSettings;
                        }
                    }
	            }
            }
        }

        public void UpdateStatus(Guid channel, MarshalStreamTypes streamType, StreamStatus status)
        {
            // Copying the delegate first keeps the null check and the call on the same set of
            // handlers, even if a subscriber detaches in between.
            var temp = OnPerimeterStreamStatusChanged;
            if (temp != null)
            {
                temp(this, new PerimeterStreamStatusChangedEventArgs(channel, streamType, status));
            }
        }

        private bool HasChannel(List<MarshalDevice> devices, string serverId, List<Guid> channels)
        {
            // Returns true when any device of that server owns a channel whose Guid is in the
            // list. An empty list or an unknown server gives false.
            return devices.Where(mDevice => mDevice.Server.ServerId == serverId).SelectMany(dev => dev.Channels).Any(ch => channels.Contains(ch.Guid));
        }

		public MarshalDevice GetDevice(Guid guid)
		{
			return Perimeter.Devices.FirstOrDefault(d => d.Guid == guid);
		}

		public void Clear()
		{
			// The flag is cleared before the lock is taken, so GetDevices callers start waiting
			// before the list empties.
			_isLoaded = false;
			lock (_lockObject)
			{
				Perimeter.Devices.Clear();
			}
		}

		#endregion Public

		#region IEventConsumer Members

		public void ConsumeEvent(EventDataBase eventData)
        {
			// Every event goes to both handlers. Each handler keeps only its own event type
			// through an as-cast and ignores the rest.
			PerimeterChangedExecute(eventData);
	        PerimeterChannelChangedExecute(eventData);
        }

		#endregion

        #region Protected

		protected void PerimeterChangedExecute(EventDataBase eventData)
		{
			var data = eventData as PerimeterChanged;
            // Skips events dated before the application started and events from any server other
            // than the configuration server.
            if (data == null || data.Date < ClientParameters.StartDateApplication || data.ServerId != ClientParameters.ConfigurationServerId)
			{
				return;
			}
			var count = data.Device;
			switch (data.State)
            {
                case PerimeterState.Add:
					Add(count, true);
                    break;
                case PerimeterState.Update:
                    base.Update(count);
                    // An update whose Channels is null changes only the device itself.
                    if (count.Channels != null)
                    {
                        foreach (var channel in count.Channels)
                        {
                            base.Update(channel);
                        }
                    }
                    break;
                case PerimeterState.Remove:
                    base.Remove(count);
                    break;
            }
		}

		protected void PerimeterChannelChangedExecute(EventDataBase eventData)
		{
            var data = eventData as PerimeterChannelChanged;
            if (data == null || data.Date < ClientParameters.StartDateApplication || data.ServerId != ClientParameters.ConfigurationServerId)
            {
                return;
            }
            base.Update(data.Channel);
		}

		#endregion Protected

		public void Dispose()
		{
			_eventProducer.Dispose();
		}

		#endregion Methods
	}
}
