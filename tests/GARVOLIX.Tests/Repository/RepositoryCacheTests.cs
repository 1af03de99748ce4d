/*
 * Exercises the process-wide RepositoryCache instances: whether keys ignore case, whether a first
 * value survives a later Put, removal by Guid, and GetOrAddToCache as a SettingsRepository
 * subclass uses it. The cache is shared by every test, so keys are built from fresh Guids and the
 * tests remove what they leave behind.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.SurveillanceGrid;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.Repository;
using GARVOLIX.Repository.DataCaching;
using GARVOLIX.Repository.Settings;
using Xunit;

namespace GARVOLIX.Tests.Repository
{
    public class RepositoryCacheTests
    {
        private static readonly IRepositoryCache<MarshalSurvGrid> Cache = RepositoryCache<MarshalSurvGrid>.Instance;

        [Fact]
        public void Keys_IgnoreCase_AndTheFirstValueStaysUntilRemoved()
        {
            // A unique key keeps entries from other tests out of the way.
            var key = "grid_" + Guid.NewGuid().ToString("N");
            Cache.Put(key, 1, false, false);
            // The upper-cased key counts as the same key, and this Put leaves the existing value 1
            // in place.
            Cache.Put(key.ToUpperInvariant(), 2, false, false);

            int value;
            Assert.True(Cache.Get(key.ToUpperInvariant(), out value, false));
            Assert.Equal(1, value);

            Cache.Remove(key);
            // Once the key is removed, Get returns false under its original case.
            Assert.False(Cache.Get(key, out value, false));
        }

        [Fact]
        public void RemoveByGuid_AlsoDropsEveryKeyBuiltFromThatGuid()
        {
            var guid = Guid.NewGuid();
            // This key has the same prefix but another Guid. It must survive the removal below.
            var other = "TriggerRecordChannelRepository_GetByTemplate_" + Guid.NewGuid();
            Cache.Put(guid, new MarshalSurvGrid { Guid = guid });
            Cache.Put("TriggerRecordChannelRepository_GetByTemplate_" + guid, new List<MarshalSurvGrid>());
            Cache.Put(other, new List<MarshalSurvGrid>());

            // Removing by Guid also drops every string key that contains that Guid, such as the
            // list key above.
            Cache.Remove(guid);

            MarshalSurvGrid grid;
            List<MarshalSurvGrid> list;
            Assert.False(Cache.Get(guid.ToString(), out grid));
            Assert.False(Cache.GetList("TriggerRecordChannelRepository_GetByTemplate_" + guid, out list));
            Assert.True(Cache.GetList(other, out list));
            // The surviving entry is cleared so the shared cache does not keep it.
            Cache.Remove(other);
        }

        [Fact]
        public void GetOrAddToCache_RunsTheQueryOncePerKeys_AndClearGetAllCacheDropsTheList()
        {
            var repository = new CacheProbeRepository();
            var calls = 0;
            var key = Guid.NewGuid();
            // Each call increments `calls` and stamps KeepingDay with it, so a second run of the
            // query would return a different object.
            Func<MarshalSystemLogSettings> query = () =>
            {
                calls++;
                return new MarshalSystemLogSettings { KeepingDay = calls };
            };

            var first = repository.Probe(query, null, key);
            var second = repository.Probe(query, key);

            // Null keys are dropped, so (null, key) and (key) share one entry.
            Assert.Same(first, second);
            Assert.Equal(1, calls);

            var all = new List<MarshalSystemLogSettings>();
            // GetAll reads this cache key first, so the seeded list comes back without a database
            // query.
            RepositoryCache<MarshalSystemLogSettings>.Instance.Put("CacheProbeRepository_GetAll", all);
            Assert.Same(all, repository.GetAll());
            repository.ClearGetAllCache();
            List<MarshalSystemLogSettings> cached;
            Assert.False(RepositoryCache<MarshalSystemLogSettings>.Instance.GetList("CacheProbeRepository_GetAll", out cached));
        }

        /// <summary>
        /// Exposes the protected GetOrAddToCache. BeforeRemove is left empty because nothing here
        /// removes a row.
        /// </summary>
        private class CacheProbeRepository : SettingsRepository<MarshalSystemLogSettings>
        {
            protected override Guid Guid => Guid.Empty;

            public MarshalSystemLogSettings Probe(Func<MarshalSystemLogSettings> query, params object[] keys)
            {
                return GetOrAddToCache(query, keys);
            }

            protected override void BeforeRemove(SETTINGS dbEntity)
            {
            }
        }
    }
}
