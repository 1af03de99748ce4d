/*
 * Generic poller that periodically sends a batch of recurring request messages to each known node
 * and routes the replies to their handlers. Subclasses supply the nodes, the liveness check, the
 * transport, the interval, the thread name and the recurring message types, and each subclass gets
 * one static Instance. On each tick, every node gets freshly built messages. Active nodes receive
 * them as one serialized batch; for inactive nodes the handlers get a skip callback, and a failed
 * send gives them an error callback. A communication failure also fails the node's awaited tasks
 * and marks it inactive.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.MarshalObjects.Tasks.Messages.Satellite;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Task.Core.NodeBase.Base;
using GARVOLIX.TaskServer.Core.MultiNodes;
using GARVOLIX.TaskServer.Core.MultiNodes.Configuration;
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;
using GARVOLIX.Task.Core.DiscoveryServers;

namespace GARVOLIX.TaskServer.Core.Tasks.Messages
{
    /// <summary>
    /// The self-referencing constraint with new() lets the static Instance be created as the
    /// concrete subclass.
    /// </summary>
    public abstract class MessageDispatcher<T> : IDisposable where T : MessageDispatcher<T>, new()
    {
        private const int INTERVAL = 250;
        /// <summary>
        /// Creating the instance builds the poll task but does not start it; Start must be called
        /// first.
        /// </summary>
        public static readonly T Instance = new T();
        private readonly RecurrentTask _pollServer;
        public MessageHandlerHolder Handlers = new MessageHandlerHolder();
        protected readonly List<string> _recurrentMessages = new List<string>();

        protected MessageDispatcher()
        {
            // A null interval from the subclass falls back to 250.
            int intInterval = GetInterval() ?? INTERVAL;
            string threadName = GetThreadName();
            _pollServer = new RecurrentTask(intInterval, PollServer, threadName, false);
        }

        protected abstract int? GetInterval();

        protected abstract string GetThreadName();

        public void Start()
        {
            // Types are added on each Start and cleared on Stop, so a Stop followed by Start
            // doesn't duplicate them.
            FillRecurrentMessages();
            _pollServer.Start();
        }

        protected abstract void FillRecurrentMessages();

        public void Stop()
        {
            _pollServer.Stop();
            _recurrentMessages.Clear();
        }

        private void PollServer()
        {
            foreach (var sm in GetNodes())
            {
                var msgList = new List<MessageBase>();
                foreach (var mType in _recurrentMessages)
                {
                    var handler = Handlers.GetHandler(mType);
                    // Handlers of recurring types must produce ServerNodeMessageBase instances;
                    // this cast sits outside the try blocks below.
                    var msg = (ServerNodeMessageBase)handler.GetNewInstance();
                    // Each message is stamped with the node it is meant for.
                    msg.NodeName = sm.ServerId;
                    handler.SetParameters(msg);
                    msgList.Add(msg);
                }

                if (IsSatelliteActive(sm))
                {
                    // All messages for a node travel as one request, so a single failed send gives
                    // every message in the batch an error callback.
                    byte[] serverReq = MessageBase.WriteMessageList(msgList);
                    byte[] serverRes = null;
                    try
                    {
                        serverRes = ExecuteProcessMessages(sm, serverReq);
                    }
                    catch (CommunicationException comEx)
                    {
                        NonImmediateTaskSender.Instance.FailAllAwaitedTasks(sm.ServerId, comEx);
                        // The node is marked inactive only after its awaited tasks are failed;
                        // later ticks then route it to the skip branch until it is reported active
                        // again.
                        SetActive(sm, false);
                        OnError(msgList);
                        // Moves on to the next node so one failure doesn't stop the poll of the
                        // others.
                        continue;
                    }
                    catch (Exception)
                    {
                        OnError(msgList);
                        continue;
                    }
                    // Replies are decoded with the same handler registry, so each reply message
                    // reaches the handler registered for its type.
                    var messageHandleDatas = MessageBase.ReadMessageList(serverRes, Handlers);

                    foreach (var messageHandleData in messageHandleDatas)
                    {
                        messageHandleData.Handler.ProcessMessage(messageHandleData.Message);
                    }
                }
                else
                {
                    // Messages were still built and parameterized above, so handlers get them as
                    // skipped.
                    OnSkip(msgList);
                }
            }
        }

        private void OnSkip(IEnumerable<MessageBase> msgList)
        {
            foreach (var msg in msgList)
            {
                // Only handlers implementing IServerNodeMessageHandler receive skip and error
                // callbacks; other handlers are passed over.
                var messageHandler = Handlers.GetHandler(msg.TypeId);
                var handler = messageHandler as IServerNodeMessageHandler;
                if (handler != null)
                {
                    handler.OnSkip(msg);
                }
            }
        }

        private void OnError(IEnumerable<MessageBase> msgList)
        {
            foreach (var msg in msgList)
            {
                var messageHandler = Handlers.GetHandler(msg.TypeId);
                var handler = messageHandler as IServerNodeMessageHandler;
                if (handler != null)
                {
                    handler.OnError(msg);
                }
            }
        }        

        protected abstract IEnumerable<NodeBaseMetadata> GetNodes();

        protected abstract bool IsSatelliteActive(NodeBaseMetadata sm);

        protected abstract byte[] ExecuteProcessMessages(NodeBaseMetadata sm, byte[] serverRequest);

        protected abstract void SetActive(NodeBaseMetadata sm, bool isActive);

        public void Dispose()
        {
            // Disposes the poll task, then Stop clears the recurring message types.
            _pollServer.Dispose();
            Stop();
        }
    }
}
