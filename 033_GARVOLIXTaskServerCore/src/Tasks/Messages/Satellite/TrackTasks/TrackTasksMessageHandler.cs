using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.MarshalObjects.Tasks.Messages.Satellite;
using GARVOLIX.MarshalObjects.Utils;

namespace GARVOLIX.TaskServer.Core.Tasks.Messages.Satellite.TrackTasks
{
	/// <summary>
	/// Processor of task tracking messages server side.
	/// </summary>
	public class TrackTasksMessageHandler : MarshalObjects.Tasks.Messages.IMessageHandler
	{
		/// <summary>
		/// Not used.
		/// </summary>
		/// <param name="message">Message to process</param>
		public void SetParameters(MarshalObjects.Tasks.Messages.MessageBase message)
		{
		}
		/// <summary>
		/// Processes TrackTasksMessage messages.
		/// </summary>
		/// <param name="message">Message to process</param>
		public void ProcessMessage(MarshalObjects.Tasks.Messages.MessageBase message)
		{
			{
				TrackTasksMessage m = (TrackTasksMessage) message;
				// The caller's login is passed in the request, so results are selected for that
				// client.
				var login = ContextDataHelper.GetClientLogin();


				TaskStatusHolder.Request request = new TaskStatusHolder.Request(login, true, m.IsFirstMessage, m.LimitOfCompletedOnServer, m.AwaitedTasks, m.RequestedTasks.Requests);
				var result = TaskStatusHolder.Instance.GetLatestTasks(request);
				
				m.NextLimitOfCompletedOnServer = result.NextRequestLimit;
				m.TrackedTasks = result.TaskList;
				// Inputs are cleared once consumed, so only results travel back in the response.
				m.AwaitedTasks = new List<Guid>(); //so they wont be serialized and sent back to client
				m.RequestedTasks = new BpRequestDataBag(); //so they wont be serialized and sent back to client

				// Removed tasks and their last time are returned so the client can drop them from
				// its own view.
				m.RemovedTasks = result.RemovedTasks;
				m.RemovedTasksLastTime = result.LastRemovedTaskTime;
			}
		}
		/// <summary>
		/// Creates an empty instance of TrackTasksMessage class.
		/// </summary>
		/// <returns>Empty instance of TrackTasksMessage class</returns>
		public MarshalObjects.Tasks.Messages.MessageBase GetNewInstance()
		{
			return new TrackTasksMessage();
		}
	}
}
