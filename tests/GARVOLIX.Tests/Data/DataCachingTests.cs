/*
 * Tests the in-memory query cache and the transaction handler in front of it. Entries are dropped
 * when any table set they were read from is invalidated or when their absolute expiry passes.
 * Invalidations made inside a transaction take effect only once it commits.
 */
using System;
using System.Data;
using System.Data.Common;
using GARVOLIX.Data.DataCaching;
using GARVOLIX.Data.DataCaching.Cache;
using Xunit;

namespace GARVOLIX.Tests.Data
{
    public class DataCachingTests
    {
        private static readonly string[] RecordSets = { "EVENT", "EVENT_RECORD_FILE_LINK", "RECORD_FILE" };

        [Fact]
        public void InvalidateSets_DropsOnlyResultsReadFromThoseSets()
        {
            var cache = new InMemoryCache();
            // The MaxValue arguments keep expiry by time out of this test; each entry lists the
            // sets it was read from.
            cache.PutItem("events", 1, new[] { "EVENT", "CHANNEL" }, TimeSpan.MaxValue, DateTimeOffset.MaxValue);
            cache.PutItem("files", 2, new[] { "RECORD_FILE" }, TimeSpan.MaxValue, DateTimeOffset.MaxValue);
            cache.PutItem("users", 3, new[] { "USERS" }, TimeSpan.MaxValue, DateTimeOffset.MaxValue);

            // The sets Configuration.CacheClearForRecords drops after recording data changes.
            cache.InvalidateSets(RecordSets);

            object value;
            // The events entry goes because EVENT is among the dropped sets, even though CHANNEL
            // is not.
            Assert.False(cache.GetItem("events", out value));
            Assert.False(cache.GetItem("files", out value));
            Assert.True(cache.GetItem("users", out value));
            Assert.Equal(3, value);
            // Only users remains, since its USERS set was untouched.
            Assert.Equal(1, cache.Count);
        }

        [Fact]
        public void GetItem_PastAbsoluteExpiration_MissesAndDropsTheEntry()
        {
            var cache = new InMemoryCache();
            // The absolute expiry is one second in the past, so the read misses and removes the
            // entry, leaving Count at 0.
            cache.PutItem("events", 1, new[] { "EVENT" }, TimeSpan.MaxValue, DateTimeOffset.Now.AddSeconds(-1));

            object value;
            Assert.False(cache.GetItem("events", out value));
            Assert.Equal(0, cache.Count);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ChangesInATransaction_DropCachedSetsOnlyWhenItCommits(bool commit)
        {
            var cache = new InMemoryCache();
            var handler = new CacheTransactionHandler(cache);
            var transaction = new TestTransaction();
            // A null transaction puts straight into the cache, as the later read outside any
            // transaction shows.
            handler.PutItem(null, "events", 1, new[] { "EVENT" }, TimeSpan.MaxValue, DateTimeOffset.MaxValue);

            handler.InvalidateSets(transaction, new[] { "EVENT" });

            object value;
            // Nothing is read from the cache inside a transaction; outside it the entry stands until the end.
            Assert.False(handler.GetItem(transaction, "events", out value));
            Assert.True(handler.GetItem(null, "events", out value));

            if (commit)
            {
                handler.Committed(transaction, null);
            }
            else
            {
                handler.RolledBack(transaction, null);
                // After a rollback, the later Committed call has nothing pending to apply, so the
                // entry survives.
                handler.Committed(transaction, null);
            }

            Assert.Equal(!commit, handler.GetItem(null, "events", out value));
        }

        /// <summary>
        /// Transaction object handed to the handler. Its Commit and Rollback do nothing because the
        /// test calls Committed and RolledBack itself.
        /// </summary>
        private class TestTransaction : DbTransaction
        {
            public override IsolationLevel IsolationLevel
            {
                get { return IsolationLevel.ReadCommitted; }
            }

            protected override DbConnection DbConnection
            {
                get { return null; }
            }

            public override void Commit()
            {
            }

            public override void Rollback()
            {
            }
        }
    }
}
