using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.Task.Core.Wcf;
using GARVOLIX.TaskClient.Tasks.Events;
using GARVOLIX.TaskClient.WcfPlayer;
using Xunit;
using EventDataBase = GARVOLIX.MarshalObjects.Tasks.Events.EventDataBase;

namespace GARVOLIX.Tests.Player
{
    /// <summary>
    /// The player's WCF service (PlayerService, hosted by its starter as "PlayerFacade" on the
    /// player's local pipe endpoint) and the operator's client of it.
    /// </summary>
    public class PlayerServiceTests
    {
        private class Consumer : IEventConsumer
        {
            public readonly ConcurrentQueue<EventDataBase> Received = new ConcurrentQueue<EventDataBase>();

            public void ConsumeEvent(EventDataBase eventData)
            {
                Received.Enqueue(eventData);
            }
        }

        // The operator opening the archive of some channels: its client is built on the player's
        // pipe endpoint, which has no port, and the player's service hands the channels to the
        // player's event consumers (its window and channel dialog). Mono's WCF has no duplex pipe
        // channel, so the call between the two is not made here.
        [Fact]
        public void FilterChannelsFromTheOperatorReachThePlayersConsumers()
        {
            // As the operator's and the player's starts set it.
            CustomRequestInstance.Instance = new GARVOLIX.TaskClient.Core.Wcf.CustomRequest();
            Assert.NotNull(PlayerManager.GetPlayerFacade());

            var consumer = new Consumer();
            var channels = new List<Guid> { Guid.NewGuid(), Guid.NewGuid() };
            var subscription = EventProducer.Instance.Subscribe(consumer);
            try
            {
                new GARVOLIX.Player.Wcf.PlayerService().SetFilterChannels(channels);
            }
            finally
            {
                subscription.Dispose();
            }

            EventDataBase received;
            Assert.True(consumer.Received.TryDequeue(out received));
            Assert.Equal(channels, ((PlayerFilterChannel)received).Channels);
        }
    }
}
