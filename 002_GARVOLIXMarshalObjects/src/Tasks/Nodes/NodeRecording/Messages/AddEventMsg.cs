/*
 * Immutable BpMsg carrying one MarshalArchiveEvent, which is set only in the constructor and read
 * through ArchiveEvent; a null event is accepted as is.
 */
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;
using System;

namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeRecording.Messages
{
    ///<summary>
    ///Добавление события
    ///</summary>
    [Serializable]
    public class AddEventMsg : BpMsg
	{
	    readonly MarshalArchiveEvent _archiveEvent;

        public MarshalArchiveEvent ArchiveEvent
        {
            get { return _archiveEvent; }
        }

        public AddEventMsg(MarshalArchiveEvent archiveEvent)
	    {
	        _archiveEvent = archiveEvent;
	    }
	}
}
