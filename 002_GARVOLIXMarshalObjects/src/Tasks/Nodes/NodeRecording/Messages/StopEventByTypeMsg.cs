/*
 * Immutable BpMsg naming a channel, a record event type and an optional date, all set once in the
 * constructor and read through getters.
 */
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;
using System;

namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeRecording.Messages
{
	///<summary>
	///Остановка события по типу (ручное, детектор и т.д.)
	///</summary>
	[Serializable]
	public class StopEventByTypeMsg : BpMsg
	{
        readonly MarshalChannel _mChannel;

	    readonly MarshalRecordEventType _eventType;

        /// <summary>
        /// Nullable, so a caller can pass null to send no date; the constructor stores it as given.
        /// </summary>
        readonly DateTime? _date;

        public MarshalRecordEventType EventType
        {
            get { return _eventType; }
        }

	    public DateTime? Date
		{
            get { return _date; }
		}

		public MarshalChannel Channel
        {
            get { return _mChannel; }
        }

	    public StopEventByTypeMsg(MarshalChannel mChannel, 
            MarshalRecordEventType eventType, 
            DateTime? date)
	    {
	        _mChannel = mChannel;
	        _eventType = eventType;
	        _date = date;
	    }
	}
}
