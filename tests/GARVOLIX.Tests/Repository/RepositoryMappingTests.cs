/*
 * Maps marshal objects to database rows and back, and runs the BelongsToTheInterval and
 * FirstOrDefault query helpers over in-memory sequences. The small subclasses expose the
 * repositories' protected Update overloads and CreateMarshalEntity. Id and Guid lookups are
 * answered from cache entries put in beforehand, so no database is needed.
 */
using System;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.Repository.Configs;
using GARVOLIX.Repository.DataCaching;
using GARVOLIX.Repository.Linq;
using GARVOLIX.Repository.SystemLogs;
using Xunit;

namespace GARVOLIX.Tests.Repository
{
    public class RepositoryMappingTests
    {
        [Fact]
        public void ConfigIntegration_MapsToItsRowAndBack_WithIdsFromTheIdCache()
        {
            var guid = Guid.NewGuid();
            var serverGuid = Guid.NewGuid();
            // There are three entries: the integration's Guid maps to id 3, the server's Guid to
            // id 9, and the reverse key maps id 9 back to the server's Guid for FromRow.
            var cache = RepositoryCache<MarshalConfigIntegration>.Instance;
            // The id lookups of RepositoryBase read these keys before going to the database.
            cache.Put(string.Format("id_{0}_type_{1}", guid, "CONFIG_INTEGRATION"), 3, false, false);
            cache.Put(string.Format("id_{0}_type_{1}", serverGuid, "CONFIG_SERVER"), 9, false, false);
            // Without this reverse entry, FromRow could not turn CONFIG_SERVER_ID 9 back into
            // serverGuid from the cache.
            cache.Put(string.Format("guid_{0}_type_{1}", 9, "CONFIG_SERVER"), serverGuid, false, false);

            var repository = new IntegrationMapping();
            var source = new MarshalConfigIntegration
            {
                Guid = guid, ConfigServerGuid = serverGuid, TcpPort = 5000, TcpIsEnabled = true, HttpPort = 8080, HttpIsEnabled = false
            };

            var row = repository.ToRow(source);
            Assert.Equal(3, row.ID);
            Assert.Equal(9, row.CONFIG_SERVER_ID);
            // Booleans are stored as 1 and 0.
            Assert.Equal(1, row.TCP_IS_ENABLE);
            Assert.Equal(0, row.HTTP_IS_ENABLE);

            var back = repository.FromRow(row);
            Assert.Equal(guid, back.Guid);
            Assert.Equal(serverGuid, back.ConfigServerGuid);
            // Ports come back as ushort, so 5000 is compared as (ushort)5000.
            Assert.Equal((ushort)5000, back.TcpPort);
            Assert.True(back.TcpIsEnabled);
            Assert.Equal((ushort)8080, back.HttpPort);
            Assert.False(back.HttpIsEnabled);
        }

        [Fact]
        public void Settings_KeepTheirValuesButNotTheEditState()
        {
            var repository = new SystemLogSettingMapping();
            var settings = new MarshalSystemLogSettings { KeepingDay = 45, NumberRecords = 1000 };
            // The created flag is set before saving, to check that it does not survive the round
            // trip.
            settings.SetCreated();

            var row = repository.ToRow(settings);
            var loaded = repository.FromRow(row);

            // The row's GUID is the repository's fixed Guid, not a value carried by the settings
            // object.
            Assert.Equal(repository.FixedGuid.ToString(), row.GUID);
            Assert.Equal(45, loaded.KeepingDay);
            Assert.Equal(1000, loaded.NumberRecords);
            // A stored "created" flag would make the next save insert the record a second time.
            Assert.False(loaded.IsCreated);
        }

        /// <summary>
        /// The interval is 5:00 to 10:00 on the same day. A row counts as inside when it overlaps
        /// the interval, including when its ends only touch the interval's ends.
        /// </summary>
        [Theory]
        [InlineData(8, 9, true)]     // inside
        [InlineData(5, 10, true)]    // ends touch the interval's ends
        [InlineData(1, 5, true)]
        [InlineData(1, 4, false)]    // stops before the interval
        [InlineData(11, 12, false)]  // starts after it
        [InlineData(8, null, false)] // still open: no stop to compare
        public void BelongsToTheInterval_KeepsRowsOverlappingTheInterval(int startHour, int? stopHour, bool kept)
        {
            var day = new DateTime(2026, 1, 1);
            // A null STOP_RECORD stands for a file that is still open.
            var file = new RECORD_FILE { START_RECORD = day.AddHours(startHour), STOP_RECORD = stopHour.HasValue ? day.AddHours(stopHour.Value) : (DateTime?)null };

            // AsQueryable runs the helper's expression in memory, with no database.
            var result = new[] { file }.AsQueryable()
                .BelongsToTheInterval(rf => rf.START_RECORD, rf => rf.STOP_RECORD, day.AddHours(5), day.AddHours(10));

            Assert.Equal(kept, result.Any());
        }

        [Fact]
        public void FirstOrDefault_FindsTheRowByItsGuidColumnInEitherCase()
        {
            var guid = Guid.NewGuid();
            var rows = new[]
            {
                new CHANNEL { ID = 1, GUID = Guid.NewGuid().ToString() },
                new CHANNEL { ID = 2, GUID = guid.ToString().ToUpperInvariant() }
            }.AsQueryable();

            // The stored GUID is upper case, yet a search with the Guid value still finds row 2.
            Assert.Equal(2, rows.FirstOrDefault(c => c, guid, "GUID").ID);
            // A Guid that is on no row gives null, not an exception.
            Assert.Null(rows.FirstOrDefault(c => c, Guid.NewGuid(), "GUID"));
        }

        /// <summary>
        /// ToRow fills a new row from the marshal object. FromRow creates a marshal entity and
        /// fills it from the row. Both go through the repository's own Update overloads with a null
        /// third argument.
        /// </summary>
        private class IntegrationMapping : IntegrationRepository
        {
            public CONFIG_INTEGRATION ToRow(MarshalConfigIntegration mEntity)
            {
                var row = new CONFIG_INTEGRATION();
                Update(row, mEntity, null);
                return row;
            }

            public MarshalConfigIntegration FromRow(CONFIG_INTEGRATION row)
            {
                var mEntity = CreateMarshalEntity();
                Update(mEntity, row, null);
                return mEntity;
            }
        }

        private class SystemLogSettingMapping : SystemLogSettingRepository
        {
            /// <summary>
            /// Exposes the repository's fixed Guid so the test can compare it with the row's GUID.
            /// </summary>
            public Guid FixedGuid => Guid;

            public SETTINGS ToRow(MarshalSystemLogSettings mEntity)
            {
                // The settings row's own id is looked up by its fixed Guid first.
                _repositoryCache.Put(string.Format("id_{0}_type_{1}", Guid, "SETTINGS"), 1, false, false);
                var row = new SETTINGS();
                Update(row, mEntity, null);
                return row;
            }

            public MarshalSystemLogSettings FromRow(SETTINGS row)
            {
                var mEntity = CreateMarshalEntity();
                Update(mEntity, row, null);
                return mEntity;
            }
        }
    }
}
