/*
 * Parameterless BpMsg with no fields of its own, so its type alone is the content.
 */
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;
using System;

namespace GARVOLIX.MarshalObjects.Tasks.Nodes.NodeRecording.Messages
{
	/// <summary>
	/// Освобождение ресурсов
	/// </summary>
	[Serializable]
	public class DisposeEventsMsg : BpMsg
	{
        public DisposeEventsMsg()
        {
        }
	}
}
