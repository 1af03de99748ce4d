/*
 * Tree node for one recording event type of a channel. Its caption is the localized event type
 * name, and it exposes the channel for export and selection.
 */
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;


namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.Data
{
    public class RecordTypeNodeData : NodeDataBase, IExportEventFiles, INodeExportChannel, INodeSelectCtrl
	{
		public readonly string Name;
		public MarshalRecordEventType VideoEventType;

	    private clChannel _channel;

		public RecordTypeNodeData(clChannel channel, MarshalRecordEventType videoEventType)
		{
			// Event types without a case below keep an empty caption.
			string name = string.Empty;
			switch (videoEventType)
			{
				case MarshalRecordEventType.Ordinary: name = ArchiveSystemTimeResource.StatusSchedule;
					break;
				case MarshalRecordEventType.Alarm: name = ArchiveSystemTimeResource.StatusAlarm;
					break;
				case MarshalRecordEventType.MoveDetection: name = ArchiveSystemTimeResource.StatusMove;
					break;
				case MarshalRecordEventType.ManualRecord: name = ArchiveSystemTimeResource.StatusHandle;
					break;
				case MarshalRecordEventType.ExternalClient: name = ArchiveSystemTimeResource.StatusExternalClient;
					break;
			}
            Channel = channel;
			Name = name;
			VideoEventType = videoEventType;
		}

		public override string NodeImageKey
		{
			get { return ArchiveSystemTimeModule.Icons.IconRecordType; }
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
			var another = obj as RecordTypeNodeData;
			if (another == null)
			{
				return false;
			}
			else
			{
				// Nodes are equal only when name, event type, channel Guid and server all match. A
				// node whose channel has no Server equals nothing, not even itself.
				return Name == another.Name && VideoEventType == another.VideoEventType
				&& Channel.Guid == another.Channel.Guid
				&& Channel.Server != null
				&& Channel.Server.Equals(another.Channel.Server);
			}
		}

		public override int  GetHashCodeDict()
		{
			// The hash uses only the name and the runtime type. Nodes that are equal always share
			// both, so the hash stays consistent with EqualsTo.
			return Name.GetHashCode()
				^ GetType().GetHashCode();
		}

        public clChannel Channel
        {
            get { return _channel; }
            private set { _channel = value; }
        }

        clChannel INodeExportChannel.Channel
        {
            get { return Channel; }
        }

    }
}
