/*
 * Immutable BpMsg carrying a specific archive event and its channel, both set once in the
 * constructor with no checks and read through get-only properties.
 */
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;
using System;

namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeRecording.Messages
{
	///<summary>
	///Остановка конкретного события
	///</summary>
	[Serializable]
	public class StopEventMsg : BpMsg
	{
        readonly MarshalArchiveEvent _archiveEvent;

        readonly MarshalChannel _channel;

        public MarshalArchiveEvent ArchiveEvent
        {
            get { return _archiveEvent; }
        }

        public MarshalChannel Channel
        {
            get { return _channel; }
        }

        public StopEventMsg(MarshalArchiveEvent archiveEvent, MarshalChannel channel)
	    {
	        _archiveEvent = archiveEvent;
	        _channel = channel;
	    }

	}
}
