using System;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.TaskServer.Retranslator.Helpers;
using Xunit;

namespace GARVOLIX.Tests.TaskServer
{
    public class RetranslatorTests
    {
        [Fact]
        public void CreateOrUpdate_CancelsTheEarlierStartOfTheSameClientAndThreadOnly()
        {
            var helper = new RetranslatorServiceTaskHelper();
            var thread = Guid.NewGuid();
            var first = helper.CreateOrUpdate(new RetranslatorId("10.0.0.1", thread));
            var other = helper.CreateOrUpdate(new RetranslatorId("10.0.0.2", thread));

            var second = helper.CreateOrUpdate(new RetranslatorId("10.0.0.1", thread));

            Assert.True(first.IsCancellationRequested);
            Assert.False(second.IsCancellationRequested);
            Assert.False(other.IsCancellationRequested);

            helper.Cancel(new RetranslatorId("10.0.0.1", thread));
            Assert.True(second.IsCancellationRequested);
            helper.Cancel(new RetranslatorId("10.0.0.2", thread));
        }

        [Fact]
        public void CreateOrUpdate_WithoutNew_OnlyCancels()
        {
            var helper = new RetranslatorServiceTaskHelper();
            var id = new RetranslatorId("10.0.0.3", Guid.NewGuid());
            var first = helper.CreateOrUpdate(id);

            var none = helper.CreateOrUpdate(id, false);

            Assert.True(first.IsCancellationRequested);
            Assert.False(none.CanBeCanceled);
        }
    }
}
