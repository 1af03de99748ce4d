/*
 * Immutable BpMsg carrying a channel, an optional event type, an optional record folder and a
 * close-event flag, all fixed in the constructor and read through getters.
 */
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;
using System;

namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeRecording.Messages
{
	///<summary>
	///Перезапуск типа. Остановка текущего события данного типа и начало нового
	///</summary>
	[Serializable]
	public class RestartTypeMsg : BpMsg
	{
        readonly MarshalChannel _mChannel;
        readonly bool _isCloseEvent;
        /// <summary>
        /// Nullable, so "no event type" can be told apart from every enum value.
        /// </summary>
        readonly MarshalRecordEventType? _eventType;
        readonly MarshalRecordFolder _recordFolder;

        public MarshalChannel Channel
        {
            get { return _mChannel; }
        }

        public bool IsCloseEvent
        {
            get { return _isCloseEvent; }
        }

        public MarshalRecordEventType? EventType
        {
            get { return _eventType; }
        }
        
        public MarshalRecordFolder RecordFolder
        {
            get { return _recordFolder; }
        }

        /// <summary>
        /// Only the channel is required. new RestartTypeMsg(channel) gives EventType null,
        /// RecordFolder null and IsCloseEvent true.
        /// </summary>
        public RestartTypeMsg(
            MarshalChannel mChannel,
            MarshalRecordEventType? eventType = null, 
            MarshalRecordFolder recordFolder = null,
            bool isCloseEvent = true)
        {
            _mChannel = mChannel;
            _eventType = eventType;
            _recordFolder = recordFolder;
            _isCloseEvent = isCloseEvent;
        }
	}
}
