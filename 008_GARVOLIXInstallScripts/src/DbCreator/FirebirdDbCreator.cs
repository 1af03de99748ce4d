/*
 * Implements IDbCreator for a local Firebird database file that sits beside the executing
 * assembly. Version marks live in the marker table, and the file names of applied scripts live in
 * the script table, linked by marker_id. GetCurrentVersion and TestConnection open their own
 * connections. ExecuteScript, SetVersionScript and StoreScriptName instead reuse a command
 * supplied by the caller, so they run on whatever connection and transaction it carries.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;

using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Isql;

using GARVOLIX.Utils.Logger;

namespace GARVOLIX.InstallScripts.DbCreator
{
    internal class FirebirdDbCreator : IDbCreator
    {
        /// <summary>
        /// The instance field may call GetConnectionStringInitialCatalog and use
        /// ConnectionStringMask declared below it, because a const needs no runtime initialization.
        /// Each new instance logs the database path again.
        /// </summary>
        private readonly string _connectionString = string.Format(ConnectionStringMask,GetConnectionStringInitialCatalog());

        private const string ConnectionStringMask =
            "character set=UTF8;server type=1;data source=localhost;initial catalog={0};user id=SYSDBA;password=MASTERKEY";


        public string GetCurrentVersion()
        {
            // The query below picks the version from the marker row with the highest id. A DBNull
            // result returns this default at once, skipping the CurrentVersion log line.
            const string defaultVersion = "0.0.0";
            string version = defaultVersion;
            using (var connection = new FbConnection(_connectionString))
            {
                // Open sits outside the try, so a failed connection propagates to the caller. A
                // query failure is only logged, and the method then returns the default.
                connection.Open();
                try
                {
                    using (var cmd = connection.CreateCommand())
                    {
                        cmd.CommandText = "select version from marker where id = (select max(id) from marker)";
                        object obj = cmd.ExecuteScalar();
                        if (obj is System.DBNull)
                        {
                            return defaultVersion;
                        }
                        version = System.Convert.ToString(obj);
                    }
                }
                catch (System.Exception e)
                {
                    Logger.Write(Resource.CurrentVersionError);
                    Logger.Write(e.Message);
                    Logger.Write(e.StackTrace);
                }
            }
            Logger.Write(Resource.CurrentVersion, version);
            return version;
        }

        public bool TestConnection()
        {
            Logger.Write(Resource.ConnectionTestStart);
            try
            {
                using (var connection = new FbConnection(_connectionString))
                {
                    connection.Open();
                }
            }
            catch(System.Exception e)
            {
                Logger.Write(Resource.ConnectionTestError);
                Logger.Write(e.Message);
                Logger.Write(e.StackTrace);
                return false;
            }
            Logger.Write(Resource.ConnectionTestEnd);
            return true;
        }

        public IDbConnection CreateConnection()
        {
            return new FbConnection(_connectionString);
        }

        /// <summary>
        /// FbScript splits the text into separate statements, which are run one by one in order on
        /// the same command. If one fails, the exception stops the loop, and the statements after
        /// it are not run.
        /// </summary>
        public void ExecuteScript(IDbCommand command, string text)
        {
            List<string> commandList = ParseScript(text);
            foreach (var commandtext in commandList)
            {
                Logger.Write(Resource.RunScript, commandtext);
                command.CommandText = commandtext;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The method looks the version up first and inserts a marker only when none exists, so
        /// repeat calls for one version reuse a single row. After the insert it queries again to
        /// read the database-assigned id.
        /// </summary>
        public void SetVersionScript(IDbCommand command, string version, out int recId)
        {
            int result = GetVersionRecId(command,version);
            if (result == -1)
            {
                Logger.Write(Resource.SetCurrentVersionDBStart, version);
                // Parameters are cleared before and after each statement because the command is
                // shared with the caller's other statements.
                command.Parameters.Clear();
                command.CommandText = "INSERT INTO marker(guid, version) VALUES (@guid, @version)";
                AddParameter(command, "@guid", System.Guid.NewGuid().ToString());
                AddParameter(command, "@version", version);
                command.ExecuteNonQuery();
                command.Parameters.Clear();
                Logger.Write(Resource.SetCurrentVersionDBEnd);
                result = GetVersionRecId(command,version);
            }
            recId = result;
        }

        public void StoreScriptName(IDbCommand command, string scriptFilePath, int markerId)
        {
            // Only the file name is stored, so the same name coming from two version folders
            // produces identical name values.
            var fileName = Path.GetFileName(scriptFilePath);
            Logger.Write(Resource.StoreScriptStart, fileName);
            command.Parameters.Clear();
            command.CommandText = "INSERT INTO script(guid, name, marker_id) VALUES (@guid, @name, @markerId)";
            AddParameter(command, "@guid", System.Guid.NewGuid().ToString());
            AddParameter(command, "@name", fileName);
            AddParameter(command, "@markerId", markerId);
            command.ExecuteNonQuery();
            command.Parameters.Clear();
            Logger.Write(Resource.StoreScriptEnd, fileName);
        }

        /// <summary>
        /// The method returns -1 when no row matches, because ExecuteScalar then yields null. A
        /// match is unboxed directly as int, so the id column must come back as a 32-bit integer.
        /// </summary>
        private int GetVersionRecId(IDbCommand command, string version)
        {
            int result = -1;
            command.Parameters.Clear();
            command.CommandText = "SELECT id FROM marker WHERE (version = @version)";
            AddParameter(command, "@version", version);
            object scalarResult = command.ExecuteScalar();
            command.Parameters.Clear();
            if (scalarResult != null)
            {
                result = (int)scalarResult;
            }
            return result;
        }

        private static void AddParameter(IDbCommand command, string name, object value)
        {
            var parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }

        private static string GetConnectionStringInitialCatalog()
        {
            // The database is always the RVIVMS.FDB file in the folder of the running assembly,
            // not a configured location.
            var dbFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "RVIVMS.FDB");
            Logger.Write(string.Format(Resource.FirebirdDbCreator_DatabasePath, dbFilePath));
            return dbFilePath;
        }
            
        private static List<string> ParseScript(string script)
        {
            var fd = new FbScript(script);
            fd.Parse();
            // Only the statement text of each parsed result is kept, in script order.
            return fd.Results.Select(statement => statement.Text).ToList();
        }
    }
}
