/*
 * Builds the TrackTasksMessage that is sent on each poll, and applies its reply to
 * TaskStatusCache. The request carries the node's last time mark, the ids awaited by
 * NonImmediateTaskSender, the first-message flag and the active request filters. The reply
 * replaces the node's cached tasks and clears the flag.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.MarshalObjects.Tasks.Messages.Satellite;

namespace GARVOLIX.TaskClient.Core.Tasks.Messages
{
	public class TrackTasksMessageHandler : IMessageHandler
	{
		/// <summary>
		/// Действия для заполнения параметров сообщения
		/// </summary>
		/// <param name="message">Заполняемое сообщение</param>
		public void SetParameters(MessageBase message)
		{
			TrackTasksMessage msg = (TrackTasksMessage)message;
			msg.LimitOfCompletedOnServer = TaskStatusCache.Instance.GetServerTimeMark(msg.NodeName);
			msg.AwaitedTasks = NonImmediateTaskSender.Instance.GetAwaitedTasks();
			// True only until the first reply has been processed by ProcessMessage below.
			msg.IsFirstMessage = TaskStatusCache.Instance.NoMessagesHasBeenSent;
			// Null when no request is registered.
			msg.RequestedTasks = TaskStatusCache.Instance.GetRequestDataBag();
			msg.RemovedTasks = new List<Guid>();
		}

		/// <summary>
		/// Действия для обработки полученного с сервера ответа по сообщению
		/// </summary>
		/// <param name="message">Ответ</param>
		public void ProcessMessage(MessageBase message)
		{
			TrackTasksMessage msg = (TrackTasksMessage)message;
			// NextLimitOfCompletedOnServer becomes the time mark sent with the next request to
			// this node.
			TaskStatusCache.Instance.UpdateCache(
				msg.NodeName,
				msg.TrackedTasks, msg.NextLimitOfCompletedOnServer,
				msg.RemovedTasks,
				msg.RemovedTasksLastTime);
			TaskStatusCache.Instance.ResetNoMessagesHasBeenSent();
		}

		public MessageBase GetNewInstance()
		{
			return new TrackTasksMessage();
		}
	}
}
