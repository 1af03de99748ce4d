/*
 * Carries one command received from a client to OnCommand subscribers.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Commands;

namespace GARVOLIX.TaskServer.Retranslator.Listeners.Args
{
	class ReceiveCommandEventArgs : EventArgs
	{
		public readonly RetranslatorCommand Command;

		public ReceiveCommandEventArgs(RetranslatorCommand command)
		{
			Command = command;
		}
	}
}
