/*
 * Builds the synchronization schema from entity types and from hand-written link table
 * descriptions. AddTable reflects over a type's public properties and creates a
 * FirebirdSyncSchemaTable named after the type, with a generator name and one primary key column.
 * Each Add_..._Table method registers a plain SyncSchemaTable with a fixed key list and two int
 * columns. Every table ends up in the inherited SyncSchemaTableCollection, which the provider
 * later looks up by table name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GARVOLIX.Synchronization;
using GARVOLIX.Synchronization.Helpers;
using GARVOLIX.Synchronization.Logger;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization
{
    public class FirebirdSyncSchema : SyncSchema
    {
        readonly ILogger _logger;

        public FirebirdSyncSchema(ILogger logger)
        {
            _logger = logger;
        }



        /// <summary>
        /// For a type named CHANNEL and default arguments, this gives table CHANNEL, generator
        /// GENERATOR_CHANNEL and key column ID.
        /// </summary>
        public SyncSchemaTable AddTable(Type type, string generatorName = "", string primaryColumn = "ID")
        {
            try
            {
                ExceptionHelper.ThrowIfArgumentIsNull(type, "type is null");
                // Both null and empty generator names fall back to GENERATOR_ plus the type's
                // short name, without its namespace.
                var generatorNameNew = string.IsNullOrEmpty(generatorName) ? "GENERATOR_" + type.Name : generatorName;

                var syncSchemaTable = new FirebirdSyncSchemaTable(type.Name, generatorNameNew, primaryColumn);

                foreach (var prop in type.GetProperties())
                {
                    // Properties whose getter is virtual are skipped and never become columns.
                    if(prop.GetGetMethod().IsVirtual)
                        continue;
                    // A Nullable<T> property is registered with T and the flag true. For example,
                    // int? is added as int with true, while int or string properties are added
                    // with their own type and false.
                    if(Nullable.GetUnderlyingType(prop.PropertyType) != null)
                    {
                        var typeTmp = Nullable.GetUnderlyingType(prop.PropertyType);
                        syncSchemaTable.SyncSchemaColumnCollection.Add(prop.Name, typeTmp, true);
                    }
                    else
                    {
                        syncSchemaTable.SyncSchemaColumnCollection.Add(prop.Name, prop.PropertyType, false);
                    }
                }

                // The table is added only after all its columns are built, so an exception while
                // reading properties leaves it out of the schema.
                SyncSchemaTableCollection.Add(syncSchemaTable);

                return syncSchemaTable;

            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
                _logger.Error(ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// Registers USER_ROLE_LINK with USER_ID and ROLE_ID together as the composite key; as a
        /// plain SyncSchemaTable it has no generator name.
        /// </summary>
        public SyncSchemaTable Add_USER_ROLE_LINK_Table()
        {

            var syncSchemaTable = new SyncSchemaTable("USER_ROLE_LINK", new List<string>() { "USER_ID", "ROLE_ID" });

            syncSchemaTable.SyncSchemaColumnCollection.Add("USER_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("ROLE_ID", typeof(int), true);

            SyncSchemaTableCollection.Add(syncSchemaTable);

            return syncSchemaTable;
        }

        /// <summary>
        /// The key here is SYSTEM_LOG_RECORD_ID alone; DEVICE_ID is a column but not part of the
        /// key.
        /// </summary>
        public SyncSchemaTable Add_SYSTEM_LOG_DEVICE_LINK_Table()
        {
            var syncSchemaTable = new SyncSchemaTable("SYSTEM_LOG_DEVICE_LINK", new List<string>() { "SYSTEM_LOG_RECORD_ID" });

            syncSchemaTable.SyncSchemaColumnCollection.Add("SYSTEM_LOG_RECORD_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("DEVICE_ID", typeof(int), true);

            SyncSchemaTableCollection.Add(syncSchemaTable);

            return syncSchemaTable;
        }

        /// <summary>
        /// Same shape as the device link: the key is SYSTEM_LOG_RECORD_ID alone, and CHANNEL_ID is
        /// an ordinary column.
        /// </summary>
        public SyncSchemaTable Add_SYSTEM_LOG_CHANNEL_LINK_Table()
        {
            var syncSchemaTable = new SyncSchemaTable("SYSTEM_LOG_CHANNEL_LINK", new List<string>() { "SYSTEM_LOG_RECORD_ID" });

            syncSchemaTable.SyncSchemaColumnCollection.Add("SYSTEM_LOG_RECORD_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("CHANNEL_ID", typeof(int), true);

            SyncSchemaTableCollection.Add(syncSchemaTable);

            return syncSchemaTable;
        }

        /// <summary>
        /// Composite key of rule and template ids; both are added as int columns with the flag
        /// true.
        /// </summary>
        public SyncSchemaTable Add_ALARM_RULE_TEMPLATE_LINK_Table()
        {
            var syncSchemaTable = new SyncSchemaTable("ALARM_RULE_TEMPLATE_LINK", new List<string>() { "ALARM_RULE_ID", "ALARM_TEMPLATE_ID" });

            syncSchemaTable.SyncSchemaColumnCollection.Add("ALARM_RULE_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("ALARM_TEMPLATE_ID", typeof(int), true);

            SyncSchemaTableCollection.Add(syncSchemaTable);

            return syncSchemaTable;
        }

        /// <summary>
        /// Composite key of EVENT_ID and RECORD_FILE_ID.
        /// </summary>
        public SyncSchemaTable Add_EVENT_RECORD_FILE_LINK_Table()
        {
            var syncSchemaTable = new SyncSchemaTable("EVENT_RECORD_FILE_LINK", new List<string>() { "EVENT_ID", "RECORD_FILE_ID" });

            syncSchemaTable.SyncSchemaColumnCollection.Add("EVENT_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("RECORD_FILE_ID", typeof(int), true);

            SyncSchemaTableCollection.Add(syncSchemaTable);

            return syncSchemaTable;
        }

        public SyncSchemaTable Add_USER_CHANNEL_SECURITY_Table()
        {
            var syncSchemaTable = new SyncSchemaTable("USER_CHANNEL_SECURITY", new List<string>() { "USER_ID", "CHANNEL_ID" });

            syncSchemaTable.SyncSchemaColumnCollection.Add("USER_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("CHANNEL_ID", typeof(int), true);

            SyncSchemaTableCollection.Add(syncSchemaTable);

            return syncSchemaTable;
        }

        /// <summary>
        /// The OPENW, AC and AE trigger methods below share this pattern: a trigger id paired with
        /// either CONFIG_CLIENT_ID or USER_ID, the pair forming the composite key.
        /// </summary>
        public SyncSchemaTable Add_ALARM_TRIGGER_OPENW_CONFCLIENT_Table()
        {
            var syncSchemaTable = new SyncSchemaTable("ALARM_TRIGGER_OPENW_CONFCLIENT", new List<string>() { "ALARM_TRIGGER_WC_CHANNEL_ID", "CONFIG_CLIENT_ID" });

            syncSchemaTable.SyncSchemaColumnCollection.Add("ALARM_TRIGGER_WC_CHANNEL_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("CONFIG_CLIENT_ID", typeof(int), true);

            SyncSchemaTableCollection.Add(syncSchemaTable);

            return syncSchemaTable;
        }

        public SyncSchemaTable Add_ALARM_TRIGGER_OPENW_USERS_Table()
        {
            var syncSchemaTable = new SyncSchemaTable("ALARM_TRIGGER_OPENW_USERS", new List<string>() { "ALARM_TRIGGER_WC_CHANNEL_ID", "USER_ID" });

            syncSchemaTable.SyncSchemaColumnCollection.Add("ALARM_TRIGGER_WC_CHANNEL_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("USER_ID", typeof(int), true);

            SyncSchemaTableCollection.Add(syncSchemaTable);

            return syncSchemaTable;
        }

        public SyncSchemaTable Add_ALARM_TRIGGER_AC_CONFCLIENT_Table()
        {
            var syncSchemaTable = new SyncSchemaTable("ALARM_TRIGGER_AC_CONFCLIENT", new List<string>() { "ALARM_TRIGGER_ACHANNEL_ID", "CONFIG_CLIENT_ID" });

            syncSchemaTable.SyncSchemaColumnCollection.Add("ALARM_TRIGGER_ACHANNEL_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("CONFIG_CLIENT_ID", typeof(int), true);

            SyncSchemaTableCollection.Add(syncSchemaTable);

            return syncSchemaTable;
        }

        public SyncSchemaTable Add_ALARM_TRIGGER_AC_USERS_Table()
        {
            var syncSchemaTable = new SyncSchemaTable("ALARM_TRIGGER_AC_USERS", new List<string>() { "ALARM_TRIGGER_ACHANNEL_ID", "USER_ID" });

            syncSchemaTable.SyncSchemaColumnCollection.Add("ALARM_TRIGGER_ACHANNEL_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("USER_ID", typeof(int), true);

            SyncSchemaTableCollection.Add(syncSchemaTable);

            return syncSchemaTable;
        }

        public SyncSchemaTable Add_ALARM_TRIGGER_AE_CONFCLIENT_Table()
        {
            var syncSchemaTable = new SyncSchemaTable("ALARM_TRIGGER_AE_CONFCLIENT", new List<string>() { "ALARM_TRIGGER_AEVENT_ID", "CONFIG_CLIENT_ID" });

            syncSchemaTable.SyncSchemaColumnCollection.Add("ALARM_TRIGGER_AEVENT_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("CONFIG_CLIENT_ID", typeof(int), true);

            SyncSchemaTableCollection.Add(syncSchemaTable);

            return syncSchemaTable;
        }

        public SyncSchemaTable Add_ALARM_TRIGGER_AE_USERS_Table()
        {
            var syncSchemaTable = new SyncSchemaTable("ALARM_TRIGGER_AE_USERS", new List<string>() { "ALARM_TRIGGER_AEVENT_ID", "USER_ID" });

            syncSchemaTable.SyncSchemaColumnCollection.Add("ALARM_TRIGGER_AEVENT_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("USER_ID", typeof(int), true);

            SyncSchemaTableCollection.Add(syncSchemaTable);

            return syncSchemaTable;
        }

        /// <summary>
        /// Composite key of CONFIG_WINDOW_MONITOR_ID and SURVGRID_ID.
        /// </summary>
        public SyncSchemaTable Add_CONFIGWINDOWMONITOR_SURVGRID_Table()
        {
            var syncSchemaTable = new SyncSchemaTable("CONFIGWINDOWMONITOR_SURVGRID", new List<string>() { "CONFIG_WINDOW_MONITOR_ID", "SURVGRID_ID" });

            syncSchemaTable.SyncSchemaColumnCollection.Add("CONFIG_WINDOW_MONITOR_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("SURVGRID_ID", typeof(int), true);

            SyncSchemaTableCollection.Add(syncSchemaTable);

            return syncSchemaTable;
        }
    }
}
