using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.MarshalObjects.Tasks.Messages.Satellite;
using GARVOLIX.TaskServer.Core.Tasks.Messages.Satellite.GetEvents;
using GARVOLIX.TaskServer.Core.Tasks.Messages.Satellite.TrackDynamicThreads;
using GARVOLIX.TaskServer.Core.Tasks.Messages.Satellite.TrackTasks;

namespace GARVOLIX.TaskServer.Core.Tasks.Messages
{
	/// <summary>
	/// Class to process message on Server.
	/// </summary>
	public class ServerMessageDispatcher
	{
		/// <summary>
		/// Instance of message handler holder.
		/// </summary>
		public MessageHandlerHolder Handlers = new MessageHandlerHolder();
		/// <summary>
		/// Single instance of the class.
		/// </summary>
		public static readonly ServerMessageDispatcher Instance = new ServerMessageDispatcher();
		/// <summary>
		/// Empty constructor
		/// </summary>
		private ServerMessageDispatcher() { }
		/// <summary>
		/// Processes server node messages on server node.
		/// </summary>
		/// <param name="messages">Array of serialized messages got from target server node</param>
		/// <returns>Array of serialized messages to pass back</returns>
		public byte[] ProcessMessages(byte[] messages)
		{
			{
				List<MessageHandleData> list = MessageBase.ReadMessageList(messages, Handlers);
				var responses = new List<MessageBase>();
				// Iterates over a copy, so changes to the read list during processing do not break
				// the loop.
				foreach (var handleData in list.ToList())
				{
					try
					{
						// Parameters are set before processing, since handlers read the fields
						// SetParameters fills.
						handleData.Handler.SetParameters(handleData.Message);
						handleData.Handler.ProcessMessage(handleData.Message);
					}
					catch (Exception)
					{
						// Any handler failure is rethrown, so no partial response is written for
						// the batch.
						throw;
					}
					// The processed message itself is the response, carrying the fields the
					// handler filled in.
					responses.Add(handleData.Message);
				}
				return MessageBase.WriteMessageList(responses);
			}
		}
	}
}
