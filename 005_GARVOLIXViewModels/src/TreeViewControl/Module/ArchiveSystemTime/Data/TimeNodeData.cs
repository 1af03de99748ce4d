/*
 * Leaf tree node for one archive event of a channel. It formats the event's time span as the
 * caption, and it supplies playback details (path, start and stop times, file name) and export
 * data for that channel.
 */
using System;
using System.Linq;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;


namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.Data
{
    public class TimeNodeData : NodeDataBase, INodeDataPlay, INodeSelectCtrl, INodeExportChannel, INodeLeaf
	{
		public readonly string Name;
	    private readonly clChannel _channel;
	    public clArchiveEvent Event { get; private set; }
		public TimeNodeData(clChannel channel, clArchiveEvent ev)
		{
			_channel = channel;
			Event = ev;
			Server = ev.Server;
			VendorType = channel.Vendor.Id;
			// If StopTime is null it counts as day 1, the default date. The compared values are
			// days of the month, not full dates.
			if (ev.StartTime.Day != ev.StopTime.GetValueOrDefault().Day)
			{
			    // For events that cross a day, the shown end is the latest StopRecord among the
			    // record files, capped at the event's StopTime. With no record files it starts
			    // from the default DateTime.
			    var max =  ev.RecordFiles == null || !ev.RecordFiles.Any() ? default(DateTime) : ev.RecordFiles.Max(rf => rf.StopRecord);
				var stop = max;
				if (stop > ev.StopTime)
				{
					stop = ev.StopTime;
				}
				// Example: an event from 23:50 on the 5th to 00:10 on the 6th shows both full
				// dates. An event within one day shows the end time only.
				Name = string.Format("{0:yyyy.MM.dd   HH:mm:ss} - {1:yyyy.MM.dd   HH:mm:ss}", 
					ev.StartTime, stop);
			}
			else
			{
				Name = string.Format("{0:yyyy.MM.dd   HH:mm:ss} - {1:HH:mm:ss}",
					ev.StartTime, ev.StopTime.GetValueOrDefault());
			}
		}

		public override string NodeImageKey
		{
			get { return ArchiveSystemTimeModule.Icons.IconTime; }
		}

		public override string NodeCaption
		{
			get { return Name; }
		}

		public override string NodeHint
		{
			get { return null; }
		}

		public override bool EqualsTo(ItemData obj)
		{
			var another = obj as TimeNodeData;
			if (another == null)
			{
				return false;
			}
			else
			{
				// Equality requires the same event Guid, caption, event type and a non-null, equal
				// server.
				return Event.Guid == another.Event.Guid
				&& Name == another.Name && Event.EventType == another.Event.EventType
				&& Event.Server != null
				&& Event.Server.Equals(another.Event.Server);
			}
		}

		public override int GetHashCodeDict()
		{
			return Event.EventType.GetHashCode()
				^ Event.Guid.GetHashCode()
				^ GetType().GetHashCode();
		}


		#region iplayable implementation

		public bool IsExplorer { get { return false; } }
		/// <summary>
		/// The name of the channel's device and channel, followed by the event's short start date.
		/// </summary>
		public string FileName { get { return string.Format("{0}:{1}  {2}", _channel.CoupledDevice.Name, _channel.Name, 
																			StartTime.ToShortDateString()); } }

		private string _path = string.Empty;
		public string Path
		{
			get
			{
				// The path of the first record file is cached after the first read. An empty
				// result is looked up again on each access.
				if (string.IsNullOrWhiteSpace(_path))
				{
					_path = Event.RecordFiles != null && Event.RecordFiles.Any() ? Event.RecordFiles.First().FilePath : string.Empty;
				}
				return _path;
			}
		}

		public DateTime StartTime { get { return Event.StartTime; } }

		public DateTime? StopTime { get { return Event.StopTime; } }
		#endregion

		public string DeviceChannelName { get { return string.Format("{0}_{1}", _channel.CoupledDevice.Name, _channel.Name); } }

		/// <summary>
		/// VendorType and Server are captured once in the constructor, from the channel vendor and
		/// the event.
		/// </summary>
		public int VendorType { get; private set; }

		public clConfigServer Server { get; private set; }


		clChannel INodeExportChannel.Channel
		{
		    get { return _channel; }
		}

	}
}
