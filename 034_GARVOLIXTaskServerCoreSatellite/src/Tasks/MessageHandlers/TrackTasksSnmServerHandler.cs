/*
 * Answers a main-server task tracking request in place. It asks SatTaskStatusHolder for the latest
 * tasks and copies the executing count, next limit and serialized tasks back onto the message.
 */
using GARVOLIX.MarshalObjects.Tasks.Messages;
using GARVOLIX.TaskServer.Core.Tasks.Messages.Satellite.TrackTasks;

namespace GARVOLIX.TaskServer.Core.Satellite.Tasks.MessageHandlers
{
    public class TrackTasksSnmServerHandler : IMessageHandler
    {
        public void SetParameters(MessageBase message) {

        }

        public void ProcessMessage(MessageBase message)
        {
            var msg = (TrackTasksServerNodeMessage)message;
            // Monitored, requestable and executing tasks are always returned. Completed tasks are
            // walked newest first until one finished before the limit, and awaited ids get past
            // the track/log filter.
            SatTaskStatusHolder.Result result = SatTaskStatusHolder.Instance.GetLatestTasks(msg.LimitOfCompletedOnServer, msg.AwaitedTasks);
            msg.ExecutingTaskCount = result.ExecutingTaskCount;
            msg.NextLimitOfCompletedOnServer = result.NextRequestLimit;
            msg.SerializedTasks = result.TaskList;
        }

        public MessageBase GetNewInstance()
        {
            return new TrackTasksServerNodeMessage();
        }
    }
}
