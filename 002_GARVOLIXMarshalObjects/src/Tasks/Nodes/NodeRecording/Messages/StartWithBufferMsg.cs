/*
 * Immutable BpMsg carrying one channel in a public readonly field that is set only in the
 * constructor; null is accepted as is.
 */
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;
using System;

namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeRecording.Messages
{
	/// <summary>
	/// Запуск списка событий
	/// </summary>
	[Serializable]
	public class StartWithBufferMsg : BpMsg
	{
        public readonly MarshalChannel Channel;

        public StartWithBufferMsg(MarshalChannel mChannel)
        {
            Channel = mChannel;
        }
	}
}
