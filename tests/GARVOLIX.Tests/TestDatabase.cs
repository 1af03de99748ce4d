using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Caching;
using FirebirdSql.Data.FirebirdClient;
using GARVOLIX.InstallScripts.DbCreator;

namespace GARVOLIX.Tests
{
    /// <summary>
    /// A fresh configuration database, made as 008's installer makes RVIVMS.FDB: Firebird/CreateDatabase.sql
    /// makes the new file the empty database, and DbCreatorContext runs the version folders on it through
    /// FirebirdDbCreator. The creator's connection goes to this file through the Firebird server on
    /// 127.0.0.1:3050 instead of embedded beside its assembly: an embedded engine in a test process and
    /// the running server share Firebird's lock files and can block each other.
    /// </summary>
    internal sealed class TestDatabase : IDisposable
    {
        public readonly string FilePath = Path.Combine(Path.GetTempPath(), "garvolix-" + Guid.NewGuid().ToString("N") + ".fdb");

        /// <summary>The installer's FirebirdDbCreator, on this file.</summary>
        public readonly IDbCreator Creator;

        /// <summary>The file through the server, as the server's App.config reaches RVIVMS.FDB.</summary>
        public string ServerConnectionString
        {
            get { return "User=SYSDBA;Password=masterkey;Database=" + FilePath + ";DataSource=127.0.0.1;Port=3050;Dialect=3;Charset=UTF8;Pooling=true"; }
        }

        public string EntityConnectionString
        {
            get { return "metadata=res://*/Model.csdl|res://*/Model.ssdl|res://*/Model.msl;provider=FirebirdSql.Data.FirebirdClient;provider connection string=\"" + ServerConnectionString + "\""; }
        }

        private TestDatabase()
        {
            NoAmbientTransaction.Clear();
            FbConnection.CreateDatabase(ServerConnectionString, 8192, false, false);
            var type = typeof(DbCreatorContext).Assembly.GetType("GARVOLIX.InstallScripts.DbCreator.FirebirdDbCreator");
            Creator = (IDbCreator)Activator.CreateInstance(type, true);
            type.GetField("_connectionString", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Creator, ServerConnectionString);
            using (var connection = Creator.CreateConnection())
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction())
                using (var command = connection.CreateCommand())
                {
                    command.Transaction = transaction;
                    Creator.ExecuteScript(command, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Firebird", "CreateDatabase.sql")));
                    transaction.Commit();
                }
            }
        }

        /// <summary>A database with only the installer's own tables.</summary>
        public static TestDatabase CreateEmpty()
        {
            return new TestDatabase();
        }

        /// <summary>A filled database that the repositories' contexts open through the server.</summary>
        public static TestDatabase Create()
        {
            var database = new TestDatabase();
            new DbCreatorContext(database.Creator).UpdateDb();
            Use(database);
            return database;
        }

        /// <summary>Points the EF connection string at the database.</summary>
        public static void Use(TestDatabase database)
        {
            // The repositories cache rows process-wide (MemoryCache.Default): none of another database stays.
            if (database != _used)
            {
                foreach (var key in MemoryCache.Default.Select(item => item.Key).ToList())
                {
                    MemoryCache.Default.Remove(key);
                }
                _used = database;
            }
            UseTheTestsConfigFile();
            ConfigurationManager.ConnectionStrings["EntityDataModelContainer"].ConnectionString = database.EntityConnectionString;
        }

        /// <summary>The client configuration system the tests' config file is read through, kept once made.</summary>
        private static object _testsConfigSystem;

        private static TestDatabase _used;

        /// <summary>
        /// Mono's WCF HTTP hosting (as the integration tests start it) loads System.Web, whose configuration
        /// system leaves the tests' config file out; the client configuration system reads it again. Always the
        /// same one: EF keeps the connection strings of the configuration system it first read.
        /// </summary>
        private static void UseTheTestsConfigFile()
        {
            var field = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            var client = typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem");
            var current = field.GetValue(null);
            if (_testsConfigSystem == null)
            {
                _testsConfigSystem = current.GetType() == client ? current : Activator.CreateInstance(client, true);
            }
            if (current != _testsConfigSystem)
            {
                field.SetValue(null, _testsConfigSystem);
            }
        }

        public void Dispose()
        {
            // The server's background writers (the system log queue's recurring save) may hold a connection a moment longer.
            for (var attempt = 1; ; attempt++)
            {
                FbConnection.ClearAllPools();
                try
                {
                    FbConnection.DropDatabase(ServerConnectionString);
                    return;
                }
                catch (FbException) when (attempt < 5)
                {
                    System.Threading.Thread.Sleep(1000);
                }
            }
        }
    }
}
