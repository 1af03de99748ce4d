/*
 * Runs SyncDatabaseProvider's whole-table patches against a temporary SQLite file, through a
 * subclass that creates Mono.Data.Sqlite connections, commands, parameters and adapters by
 * reflection. Each test gets a fresh file with DEVICE rows 1 and 3, a CHANNEL row linked to device
 * 1, and a session begun in the constructor. Each test ends the session itself before checking the
 * file through separate connections, and Dispose deletes the file. The schema and the fixed
 * relations tell the provider how tables link, so deletes reach CHANNEL and a ROOM row's SITE_ID
 * can be remapped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using GARVOLIX.Synchronization;
using GARVOLIX.Synchronization.Logger;
using GARVOLIX.Synchronization.Patches;
using GARVOLIX.Synchronization.SyncSchemes;
using Xunit;

namespace GARVOLIX.Tests.Synchronization
{
    /// <summary>
    /// Whole-table patches applied through the database provider, on an SQLite file (Mono's
    /// ADO.NET provider) standing in for Firebird.
    /// </summary>
    public class SyncDatabaseProviderTests : IDisposable
    {
        /// <summary>
        /// The SQLite provider is loaded by its full assembly name and its types are reached by
        /// name, so no compile-time reference to it is needed.
        /// </summary>
        private static readonly Assembly Sqlite = Assembly.Load("Mono.Data.Sqlite, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own database file.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        /// <summary>
        /// Row 3 stores this Guid as upper-case text; ObjectChangesHoldOnlyTheRowOfThatGuid expects
        /// the provider's lookup by the Guid value to find that text.
        /// </summary>
        private static readonly Guid ThirdDevice = Guid.NewGuid();
        private readonly SqliteSyncProvider _provider;

        public SyncDatabaseProviderTests()
        {
            _provider = new SqliteSyncProvider("Data Source=" + _file);
            Execute("create table DEVICE (ID integer primary key, GUID char(38))",
                    "create table CHANNEL (ID integer primary key, GUID char(38), DEVICE_ID integer)",
                    "insert into DEVICE values (1, 'd-1')", "insert into CHANNEL values (7, 'c-7', 1)",
                    "insert into DEVICE values (3, '" + ThirdDevice.ToString().ToUpper() + "')");
            // The session is begun here, so every test starts inside it and must end it before
            // reading the file.
            _provider.BeginSession(new SyncSessionContext(true));
        }

        [Fact]
        public void RowsAreUpdatedByPrimaryKeyOrInsertedAndThoseTheSourceLacksDeleted()
        {
            // The patch changes row 1's GUID and adds row 2; row 3 is absent from it.
            var statistics = _provider.ApplyChanges(new ChangeTableBatch(Device(Tuple.Create(1, "d-1b"), Tuple.Create(2, "d-2"))));
            _provider.EndSession(false);

            // Row 3 is deleted, row 1 updated and row 2 inserted, so each count is 1.
            Assert.Equal(new[] { 1, 1, 1 }, new[] { statistics.Deleted, statistics.Updated, statistics.Inserted });
            Assert.Equal("d-1b", Scalar("select GUID from DEVICE where ID = 1"));
            Assert.Equal(2L, Scalar("select count(*) from DEVICE"));
            // CHANNEL row 7 belongs to device 1, which survives, so it stays.
            Assert.Equal(1L, Scalar("select count(*) from CHANNEL"));
        }

        [Fact]
        public void ObjectChangesHoldOnlyTheRowOfThatGuid()
        {
            // Given an object Guid, the provider returns a row batch holding only the matching
            // row.
            var batch = (ChangeTableRowBatch)_provider.GetChanges("DEVICE", ThirdDevice);
            _provider.EndSession(false);

            Assert.Equal("DEVICE", batch.TableName);
            // Convert.ToInt64 is used because SQLite returns integers as long.
            Assert.Equal(3L, Convert.ToInt64(Assert.Single(batch.Rows)["ID"]));
        }

        [Fact]
        public void EmptyPatchEmptiesTheTableAndItsChildRows()
        {
            // An empty DEVICE table as the patch deletes every device, and the DEVICE to CHANNEL
            // relation takes CHANNEL row 7 along with device 1.
            _provider.ApplyChanges(new ChangeTableBatch(Device()));
            _provider.EndSession(false);

            Assert.Equal(0L, Scalar("select count(*) from DEVICE"));
            Assert.Equal(0L, Scalar("select count(*) from CHANNEL"));
        }

        [Fact]
        public void RowWhoseParentIsMissingLinksToTheParentsIdHere()
        {
            // The tables are made outside the open session; the ID of an inserted row is given
            // here, as Firebird's generator trigger gives it.
            _provider.EndSession(false);
            // A SITE row inserted with a null ID gets max(ID) + 1 from the trigger; with only site
            // 1 present, the next site becomes 2. ROOM has no primary key.
            Execute("create table SITE (ID int primary key, GUID char(38))",
                    "create trigger SITE_ID after insert on SITE when new.ID is null begin update SITE set ID = (select max(ID) + 1 from SITE) where rowid = new.rowid; end",
                    "create table ROOM (ID int, GUID char(38), SITE_ID int)",
                    "insert into SITE values (1, 's-1')");
            // The tables exist now, so a new session is begun for the patch.
            _provider.BeginSession(new SyncSessionContext(true));
            var site = new DataTable("SITE");
            site.Columns.Add("ID", typeof(int));
            site.Columns.Add("GUID", typeof(string));
            // Site 9 carries the other database's ID and does not exist here.
            site.Rows.Add(9, "s-9");
            var room = new DataTable("ROOM");
            room.Columns.Add("ID", typeof(int));
            room.Columns.Add("GUID", typeof(string));
            room.Columns.Add("SITE_ID", typeof(int));
            room.Rows.Add(5, "r-5", 9);

            // The ROOM patch carries its parent SITE row as a foreign-key batch. The provider
            // inserts the missing site, which gets ID 2 from the trigger, then writes the room
            // with SITE_ID 2 instead of 9.
            _provider.ApplyChanges(new ChangeTableRowBatch(room, new[] { new ChangeTableRowBatch(site, new ChangeTableRowBatch[0]) }));
            _provider.EndSession(false);

            // The site's incoming ID 9 is not kept; both the site and the room's link read 2.
            Assert.Equal(2, Convert.ToInt32(Scalar("select ID from SITE where GUID = 's-9'")));
            Assert.Equal(2, Convert.ToInt32(Scalar("select SITE_ID from ROOM where GUID = 'r-5'")));
        }

        public void Dispose()
        {
            // The provider is disposed first, releasing its resources, and only then is the file
            // deleted.
            _provider.Dispose();
            File.Delete(_file);
        }

        /// <summary>
        /// Builds a DEVICE patch table from (ID, GUID) pairs; with no pairs it is empty, which is
        /// itself a valid patch.
        /// </summary>
        private static DataTable Device(params Tuple<int, string>[] rows)
        {
            var table = new DataTable("DEVICE");
            table.Columns.Add("ID", typeof(int));
            table.Columns.Add("GUID", typeof(string));
            foreach (var row in rows)
                table.Rows.Add(row.Item1, row.Item2);
            return table;
        }

        /// <summary>
        /// Runs setup statements on a new connection outside the provider's session.
        /// </summary>
        private void Execute(params string[] commands)
        {
            using (var connection = _provider.CreateConnection())
            {
                connection.Open();
                foreach (var text in commands)
                    using (var command = _provider.CreateCommand(text, connection))
                        command.ExecuteNonQuery();
            }
        }

        private object Scalar(string text)
        {
            using (var connection = _provider.CreateConnection())
            {
                connection.Open();
                using (var command = _provider.CreateCommand(text, connection))
                    return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Subclass that supplies SQLite types and fixed key and relation answers, so the base
        /// class's patch logic runs unchanged.
        /// </summary>
        private class SqliteSyncProvider : SyncDatabaseProvider
        {
            private readonly string _connectionString;

            /// <summary>
            /// The base receives an open-able connection, the DEVICE, SITE and ROOM schema, and a
            /// logger that drops messages.
            /// </summary>
            public SqliteSyncProvider(string connectionString)
                : base(Connect(connectionString), Schema(), new NoLogger())
            {
                _connectionString = connectionString;
            }

            private static IDbConnection Connect(string connectionString)
            {
                // Creates the connection by reflection from the loaded assembly, passing the
                // connection string to its constructor.
                return (IDbConnection)Activator.CreateInstance(Sqlite.GetType("Mono.Data.Sqlite.SqliteConnection"), connectionString);
            }

            private static SyncSchema Schema()
            {
                var schema = new SyncSchema();
                var device = new SyncSchemaTable("DEVICE", "ID");
                device.SyncSchemaColumnCollection.Add("ID", typeof(int), false);
                device.SyncSchemaColumnCollection.Add("GUID", typeof(string));
                schema.SyncSchemaTableCollection.Add(device);
                var site = new SyncSchemaTable("SITE", "ID");
                site.SyncSchemaColumnCollection.Add("ID", typeof(int), false);
                site.SyncSchemaColumnCollection.Add("GUID", typeof(string));
                schema.SyncSchemaTableCollection.Add(site);
                var room = new SyncSchemaTable("ROOM", "ID");
                room.SyncSchemaColumnCollection.Add("ID", typeof(int), false);
                room.SyncSchemaColumnCollection.Add("GUID", typeof(string));
                room.SyncSchemaColumnCollection.Add("SITE_ID", typeof(int));
                schema.SyncSchemaTableCollection.Add(room);
                return schema;
            }

            /// <summary>
            /// Every call returns a new connection, so the test helpers never share the provider's
            /// own.
            /// </summary>
            public override IDbConnection CreateConnection() { return Connect(_connectionString); }

            public override IDbCommand CreateCommand(string commandText, IDbConnection connection, IDbTransaction transaction = null)
            {
                var command = connection.CreateCommand();
                command.CommandText = commandText;
                // The transaction is null for commands run outside a transaction.
                command.Transaction = transaction;
                return command;
            }

            public override IDataParameter CreateParameter(string parameterName, object value)
            {
                return (IDataParameter)Activator.CreateInstance(Sqlite.GetType("Mono.Data.Sqlite.SqliteParameter"), parameterName, value);
            }

            public override IDbDataAdapter CreateDbDataAdapter(IDbCommand command)
            {
                return (IDbDataAdapter)Activator.CreateInstance(Sqlite.GetType("Mono.Data.Sqlite.SqliteDataAdapter"), command);
            }

            public override List<string> SelectPrimaryColumnsByTables(string table)
            {
                // Every table here uses ID as its only key column.
                return new List<string> { "ID" };
            }

            public override IEnumerable<SyncSchemeDataRelation> GetChildSyncSchemeDataRelation(string table)
            {
                // Only DEVICE has a child relation, CHANNEL.DEVICE_ID to DEVICE.ID; this is what
                // carries deletes on to CHANNEL.
                return table == "DEVICE"
                    ? new[] { new SyncSchemeDataRelation { ParentTable = "DEVICE", ParentColumn = "ID", ChildTable = "CHANNEL", ChildColumn = "DEVICE_ID" } }
                    : new SyncSchemeDataRelation[0];
            }

            public override IEnumerable<SyncSchemeDataRelation> GetParentSyncSchemeDataRelation(string table)
            {
                // Only ROOM has a parent relation, ROOM.SITE_ID to SITE.ID, which is used to point
                // a room at its parent's ID in this database.
                return table == "ROOM"
                    ? new[] { new SyncSchemeDataRelation { ParentTable = "SITE", ParentColumn = "ID", ChildTable = "ROOM", ChildColumn = "SITE_ID" } }
                    : new SyncSchemeDataRelation[0];
            }
        }

        /// <summary>
        /// Logger that discards every message.
        /// </summary>
        private class NoLogger : ISyncLogger
        {
            public void Error(string message, params object[] pars) { }
            public void Debug(string message, params object[] pars) { }
        }
    }
}
