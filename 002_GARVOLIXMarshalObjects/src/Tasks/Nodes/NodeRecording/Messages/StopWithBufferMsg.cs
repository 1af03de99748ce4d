/*
 * Parameterless BpMsg with no fields of its own; its type alone carries the request.
 */
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;
using System;

namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeRecording.Messages
{
	/// <summary>
	/// Остановка списка событий
	/// </summary>
	[Serializable]
	public class StopWithBufferMsg : BpMsg
	{
        public StopWithBufferMsg()
        {
        }
	}
}
