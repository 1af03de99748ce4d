/*
 * Serializable BpMsg subclass carrying one read-only message text, set by the constructor.
 */
using System;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;

namespace GARVOLIX.MarshalObjects.Tasks.Export.Messages
{
	[Serializable]
	public class ClientExportErrorMsg : BpMsg
	{
		public readonly string Message;

        public ClientExportErrorMsg(string message)
		{
			Message = message;
		}
	}
}
