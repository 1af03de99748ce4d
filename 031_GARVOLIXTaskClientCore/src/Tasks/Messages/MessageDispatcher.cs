/*
 * Periodically polls every active server with one batched request built from the registered
 * message types, and routes each reply message to its handler. A timer created in the constructor
 * calls PollServer; Start seeds two message ids and starts it, and Stop halts it and empties the
 * id list. For each server, a fresh message is made and filled by each handler, the list is
 * serialized and sent through RepeatedCall, and the returned list is read back and handed to the
 * matching handlers. The tracked-task status cache is notified before and after each server's
 * poll. Communication and timeout errors also fail every task awaited in NonImmediateTaskSender.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GARVOLIX.MarshalObjects.MethodCallService;
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.MarshalObjects.Tasks.Messages.Satellite;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core.Wcf;

namespace GARVOLIX.TaskClient.Core.Tasks.Messages
{
	public class MessageDispatcher : IDisposable
	{
		/// <summary>
		/// Poll period in milliseconds; half of it also caps how long a tick waits for the shared
		/// lock.
		/// </summary>
		private const int INTERVAL = 1000;

		public static readonly MessageDispatcher Instance = new MessageDispatcher();
		/// <summary>
		/// Static lock taken by PollServer, so two timer ticks never poll at the same time.
		/// </summary>
		private static readonly object _lockMonitor = new object();

		readonly RecurrentTask _pollServer;
		public MessageHandlerHolder Handlers = new MessageHandlerHolder();
		/// <summary>
		/// Message type ids sent on every poll. Stop clears the list, so a later Start adds the two
		/// defaults again.
		/// </summary>
		readonly List<string> _recurrentMessages = new List<string>();


		MessageDispatcher()
		{
			_pollServer = new RecurrentTask(INTERVAL, PollServer, "ConfigServer MessageDispatcher poller", false);
		}

		public void Start()
		{
			_recurrentMessages.Add("TrackTasksMessage");
			_recurrentMessages.Add("GetEventsMessage");

			_pollServer.Start();
		}

		public void Stop()
		{
			_pollServer.Stop();
			_recurrentMessages.Clear();
		}

		/// <summary>
		/// Adds an id to the batch from the next poll on; an id that is already present is ignored.
		/// </summary>
		public void RegisterMessage(string messageId)
		{
			if (!_recurrentMessages.Contains(messageId))
			{
				_recurrentMessages.Add(messageId);
			}
		}

		private void PollServer()
		{
			// Waits at most INTERVAL/2 = 500 ms; if an earlier poll still holds the lock, this
			// tick does nothing.
			var lockTaken = Monitor.TryEnter(_lockMonitor, INTERVAL/2);
			if (lockTaken)
			{
				try
				{
					foreach (var serverData in ServerHolder.Instance.GetAll())
					{
						if (!serverData.IsActive)
						{
							continue;
						}
						try
						{
							// Paired with OnAfterServerPoll in the finally below, so the
							// tracked-status cache is updated even when this server's call fails
							// and the loop continues.
							OnBeforeServerPoll();

							List<MessageBase> messages = new List<MessageBase>();
							//Объединяем сообщения, чтоб уменьшить количество запросов
							foreach (string recurrentMessage in _recurrentMessages)
							{
								var messageHandler = Handlers.GetHandler(recurrentMessage);
								// Ids without a registered handler are left out of the batch.
								if (messageHandler != null)
								{
									var message = messageHandler.GetNewInstance();
									// The server id travels with each message, so reply handlers
									// can tell which node the data belongs to.
									message.NodeName = serverData.ServerId;

									messageHandler.SetParameters(message);
									messages.Add(message);
								}
							}

							byte[] serverRequest = MessageBase.WriteMessageList(messages);
							byte[] serverResult = null;

							try
							{
								RepeatedCall.Action(
									() => { serverResult = ProcessManager.GetProcessDispatcher(serverData).ProcessMessages(serverRequest); }, 5, 100);
							}
							catch (System.ServiceModel.CommunicationException ex)
							{
								// Communication and timeout errors wake every caller blocked in
								// SendTaskToServer with its task marked failed; any other error
								// only notifies the handlers.
								NonImmediateTaskSender.Instance.FailAllAwaitedTasks(ex);
								OnError(messages);
								continue;
							}
							catch (TimeoutException ex)
							{
								NonImmediateTaskSender.Instance.FailAllAwaitedTasks(ex);
								OnError(messages);
								continue;
							}
							catch
							{
								OnError(messages);
								continue;
							}

							// Pairs each reply message with its handler; handlers run in reply
							// order on the polling thread.
							var messageHandlers = MessageBase.ReadMessageList(serverResult, Handlers);

							foreach (var pair in messageHandlers)
							{
								pair.Handler.ProcessMessage(pair.Message);
							}
						}
						finally
						{
							OnAfterServerPoll();
						}
					}
				}
				finally
				{
					Monitor.Exit(_lockMonitor);
				}
			}
		}

		private void OnBeforeServerPoll()
		{
			TrackedTaskStatusCache.Instance.StartCollectingTrackedTaskStatus();
		}

		private void OnAfterServerPoll()
		{
			TrackedTaskStatusCache.Instance.UpdateCache();
		}

		/// <summary>
		/// Only handlers that implement IClientNodeMessageHandler are told about the failed batch;
		/// other handlers get nothing.
		/// </summary>
		private void OnError(List<MessageBase> msgList)
		{
			foreach (var msg in msgList)
			{
				var handler = Handlers.GetHandler(msg.TypeId);
				var clientNodeMessageHandler = handler as IClientNodeMessageHandler;
				if (clientNodeMessageHandler != null)
				{
					clientNodeMessageHandler.OnError(msg);
				}
			}
		}

		public void Dispose()
		{
			_pollServer.Dispose();
			Stop();
		}
	}
}
