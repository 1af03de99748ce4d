/*
 * Assembles a synchronization schema as a list of table descriptions; each one is appended to the
 * inherited SyncSchemaTableCollection and also returned, so the caller can keep working with it.
 * AddTable derives a FirebirdSyncSchemaTable from a CLR type by reflection and gives it a
 * generator name and a primary column. Each Add_..._Table method instead hand-builds a plain
 * SyncSchemaTable for one link table, with fixed int columns and a fixed key list. The logger is
 * used only by AddTable, which records a failure before rethrowing it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GARVOLIX.Synchronization.Helpers;
using GARVOLIX.Synchronization.Logger;
using GARVOLIX.Synchronization.SyncSchemes;

namespace GARVOLIX.TaskServer.BusinessLogic.Synchronization.SyncSchemes
{
    public class FirebirdSyncSchema : SyncSchema
    {
        /// <summary>
        /// Receives the message and stack trace of any exception raised inside AddTable; no other
        /// method here uses it.
        /// </summary>
        private readonly ISyncLogger _logger;

        public FirebirdSyncSchema(ISyncLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Builds a column for each public property of type whose getter is not virtual, then
        /// registers the table. With the defaults, a type named Camera gets the generator
        /// GENERATOR_Camera and the primary column ID.
        /// </summary>
        public SyncSchemaTable AddTable(Type type,string generatorName = "",string primaryColumn = "ID")
        {
            try
            {
                ExceptionHelper.ThrowIfArgumentIsNull(type, "type is null");
                // A null or an empty generator name falls back to the default, so passing "" has
                // the same effect as omitting the argument.
                if (string.IsNullOrEmpty(generatorName))
                    generatorName = "GENERATOR_" + type.Name;
                // The table takes the type's simple Name, without its namespace, so two types with
                // the same name in different namespaces produce the same table name.
                var firebirdSyncSchemaTable =  new FirebirdSyncSchemaTable(type.Name, generatorName,primaryColumn);
                var properities = type.GetProperties();
                foreach (var propertyInfo in properities)
                {
                    // Properties whose getter is virtual produce no column. In a non-sealed class,
                    // public virtual Device Device { get; set; } is skipped, while public int ID {
                    // get; set; } is kept.
                    if (propertyInfo.GetGetMethod().IsVirtual)
                        continue;
                    // A Nullable<T> property is stored under T with the third argument true. For
                    // int? Age, the column is Age of type int, flagged true.
                    if (Nullable.GetUnderlyingType(propertyInfo.PropertyType) != null)
                    {
                        var propType = Nullable.GetUnderlyingType(propertyInfo.PropertyType);
                        firebirdSyncSchemaTable.SyncSchemaColumnCollection.Add(propertyInfo.Name, propType, true);
                    }
                    else
                    {
                        // Every other property keeps its declared type and the flag false. This
                        // includes reference types such as string, because only Nullable<T> is
                        // unwrapped above.
                        firebirdSyncSchemaTable.SyncSchemaColumnCollection.Add(propertyInfo.Name, propertyInfo.PropertyType, false);
                    }
                        
                }

                // The table is added only after all of its columns are built, so an exception
                // during reflection leaves the collection unchanged.
                SyncSchemaTableCollection.Add(firebirdSyncSchemaTable);
                return firebirdSyncSchemaTable;
            }
            catch (Exception ex)
            {
                // The message and the stack trace are logged as two separate entries. The bare
                // throw then rethrows the same exception, with its original stack, to the caller.
                _logger.Error(ex.Message);
                _logger.Error(ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// This method and every Add_..._Table method below follow the same steps: create a plain
        /// SyncSchemaTable, which has no generator name; add int columns with the flag true;
        /// register the table and return it. Here the key is the pair USER_ID and ROLE_ID.
        /// </summary>
        public SyncSchemaTable Add_USER_ROLE_LINK_Table()
        {
            var syncSchemaTable = new SyncSchemaTable("USER_ROLE_LINK", new List<string> { "USER_ID", "ROLE_ID" });
            syncSchemaTable.SyncSchemaColumnCollection.Add("USER_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("ROLE_ID", typeof(int), true);
            SyncSchemaTableCollection.Add(syncSchemaTable);
            return syncSchemaTable;
        }

        public SyncSchemaTable Add_SYSTEM_LOG_DEVICE_LINK_Table()
        {
            // The key list holds only SYSTEM_LOG_RECORD_ID. DEVICE_ID is added as a column but is
            // not part of the key, so the record id alone identifies a row.
            var syncSchemaTable = new SyncSchemaTable("SYSTEM_LOG_DEVICE_LINK", new List<string> { "SYSTEM_LOG_RECORD_ID" });
            syncSchemaTable.SyncSchemaColumnCollection.Add("SYSTEM_LOG_RECORD_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("DEVICE_ID", typeof(int), true);
            SyncSchemaTableCollection.Add(syncSchemaTable);
            return syncSchemaTable;
        }

        public SyncSchemaTable Add_SYSTEM_LOG_CHANNEL_LINK_Table()
        {
            // This table has the same shape as the device link: it is keyed on
            // SYSTEM_LOG_RECORD_ID alone, with CHANNEL_ID as a non-key column.
            var syncSchemaTable = new SyncSchemaTable("SYSTEM_LOG_CHANNEL_LINK", new List<string> { "SYSTEM_LOG_RECORD_ID" });
            syncSchemaTable.SyncSchemaColumnCollection.Add("SYSTEM_LOG_RECORD_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("CHANNEL_ID", typeof(int), true);
            SyncSchemaTableCollection.Add(syncSchemaTable);
            return syncSchemaTable;
        }

        public SyncSchemaTable Add_ALARM_RULE_TEMPLATE_LINK_Table()
        {
            // The composite key is ALARM_RULE_ID and ALARM_TEMPLATE_ID, and both are then added as
            // int columns in the same order.
            var syncSchemaTable = new SyncSchemaTable("ALARM_RULE_TEMPLATE_LINK", new List<string> { "ALARM_RULE_ID", "ALARM_TEMPLATE_ID" });
            syncSchemaTable.SyncSchemaColumnCollection.Add("ALARM_RULE_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("ALARM_TEMPLATE_ID", typeof(int), true);
            SyncSchemaTableCollection.Add(syncSchemaTable);
            return syncSchemaTable;
        }

        public SyncSchemaTable Add_EVENT_RECORD_FILE_LINK_Table()
        {
            var syncSchemaTable = new SyncSchemaTable("EVENT_RECORD_FILE_LINK", new List<string> { "EVENT_ID", "RECORD_FILE_ID" });
            syncSchemaTable.SyncSchemaColumnCollection.Add("EVENT_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("RECORD_FILE_ID", typeof(int), true);
            SyncSchemaTableCollection.Add(syncSchemaTable);
            return syncSchemaTable;
        }

        public SyncSchemaTable Add_USER_CHANNEL_SECURITY_Table()
        {
            // USER_ID and CHANNEL_ID form the key together, so one row exists per user and channel
            // pair.
            var syncSchemaTable = new SyncSchemaTable("USER_CHANNEL_SECURITY", new List<string> { "USER_ID", "CHANNEL_ID" });
            syncSchemaTable.SyncSchemaColumnCollection.Add("USER_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("CHANNEL_ID", typeof(int), true);
            SyncSchemaTableCollection.Add(syncSchemaTable);
            return syncSchemaTable;
        }

        public SyncSchemaTable Add_ALARM_TRIGGER_OPENW_CONFCLIENT_Table()
        {
            // The six ALARM_TRIGGER_* methods each pair a trigger id column with either
            // CONFIG_CLIENT_ID or USER_ID, and both columns form the composite key.
            var syncSchemaTable = new SyncSchemaTable(
                "ALARM_TRIGGER_OPENW_CONFCLIENT",
                new List<string> { "ALARM_TRIGGER_WC_CHANNEL_ID", "CONFIG_CLIENT_ID" });
            syncSchemaTable.SyncSchemaColumnCollection.Add("ALARM_TRIGGER_WC_CHANNEL_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("CONFIG_CLIENT_ID", typeof(int), true);
            SyncSchemaTableCollection.Add(syncSchemaTable);
            return syncSchemaTable;
        }

        public SyncSchemaTable Add_ALARM_TRIGGER_OPENW_USERS_Table()
        {
            var syncSchemaTable = new SyncSchemaTable(
                "ALARM_TRIGGER_OPENW_USERS",
                new List<string> { "ALARM_TRIGGER_WC_CHANNEL_ID", "USER_ID" });
            syncSchemaTable.SyncSchemaColumnCollection.Add("ALARM_TRIGGER_WC_CHANNEL_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("USER_ID", typeof(int), true);
            SyncSchemaTableCollection.Add(syncSchemaTable);
            return syncSchemaTable;
        }

        public SyncSchemaTable Add_ALARM_TRIGGER_AC_CONFCLIENT_Table()
        {
            // The trigger column here is ALARM_TRIGGER_ACHANNEL_ID, not the
            // ALARM_TRIGGER_WC_CHANNEL_ID used by the OPENW tables. The name in the key list and
            // the column name are the same string.
            var syncSchemaTable = new SyncSchemaTable(
                "ALARM_TRIGGER_AC_CONFCLIENT",
                new List<string> { "ALARM_TRIGGER_ACHANNEL_ID", "CONFIG_CLIENT_ID" });
            syncSchemaTable.SyncSchemaColumnCollection.Add("ALARM_TRIGGER_ACHANNEL_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("CONFIG_CLIENT_ID", typeof(int), true);
            SyncSchemaTableCollection.Add(syncSchemaTable);
            return syncSchemaTable;
        }

        public SyncSchemaTable Add_ALARM_TRIGGER_AC_USERS_Table()
        {
            var syncSchemaTable = new SyncSchemaTable(
                "ALARM_TRIGGER_AC_USERS",
                new List<string> { "ALARM_TRIGGER_ACHANNEL_ID", "USER_ID" });
            syncSchemaTable.SyncSchemaColumnCollection.Add("ALARM_TRIGGER_ACHANNEL_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("USER_ID", typeof(int), true);
            SyncSchemaTableCollection.Add(syncSchemaTable);
            return syncSchemaTable;
        }

        public SyncSchemaTable Add_ALARM_TRIGGER_AE_CONFCLIENT_Table()
        {
            // The trigger column for the AE tables is ALARM_TRIGGER_AEVENT_ID, used the same way
            // in the key list and in the columns.
            var syncSchemaTable = new SyncSchemaTable(
                "ALARM_TRIGGER_AE_CONFCLIENT",
                new List<string> { "ALARM_TRIGGER_AEVENT_ID", "CONFIG_CLIENT_ID" });
            syncSchemaTable.SyncSchemaColumnCollection.Add("ALARM_TRIGGER_AEVENT_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("CONFIG_CLIENT_ID", typeof(int), true);
            SyncSchemaTableCollection.Add(syncSchemaTable);
            return syncSchemaTable;
        }

        public SyncSchemaTable Add_ALARM_TRIGGER_AE_USERS_Table()
        {
            var syncSchemaTable = new SyncSchemaTable(
                "ALARM_TRIGGER_AE_USERS",
                new List<string> { "ALARM_TRIGGER_AEVENT_ID", "USER_ID" });
            syncSchemaTable.SyncSchemaColumnCollection.Add("ALARM_TRIGGER_AEVENT_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("USER_ID", typeof(int), true);
            SyncSchemaTableCollection.Add(syncSchemaTable);
            return syncSchemaTable;
        }

        public SyncSchemaTable Add_ALARM_TRIGGER_SOUND_CONFCLIENT_Table()
        {
            // The SOUND tables key on ALARM_TRIGGER_SOUND_ID plus either the client or the user
            // column.
            var syncSchemaTable = new SyncSchemaTable(
                "ALARM_TRIGGER_SOUND_CONFCLIENT",
                new List<string> { "ALARM_TRIGGER_SOUND_ID", "CONFIG_CLIENT_ID" });
            syncSchemaTable.SyncSchemaColumnCollection.Add("ALARM_TRIGGER_SOUND_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("CONFIG_CLIENT_ID", typeof(int), true);
            SyncSchemaTableCollection.Add(syncSchemaTable);
            return syncSchemaTable;
        }

        public SyncSchemaTable Add_ALARM_TRIGGER_SOUND_USERS_Table()
        {
            var syncSchemaTable = new SyncSchemaTable(
                "ALARM_TRIGGER_SOUND_USERS",
                new List<string> { "ALARM_TRIGGER_SOUND_ID", "USER_ID" });
            syncSchemaTable.SyncSchemaColumnCollection.Add("ALARM_TRIGGER_SOUND_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("USER_ID", typeof(int), true);
            SyncSchemaTableCollection.Add(syncSchemaTable);
            return syncSchemaTable;
        }

        public SyncSchemaTable Add_CONFIGWINDOWMONITOR_SURVGRID_Table()
        {
            // The composite key is CONFIG_WINDOW_MONITOR_ID and SURVGRID_ID, both added as int
            // columns flagged true.
            var syncSchemaTable = new SyncSchemaTable(
                "CONFIGWINDOWMONITOR_SURVGRID",
                new List<string> { "CONFIG_WINDOW_MONITOR_ID", "SURVGRID_ID" });
            syncSchemaTable.SyncSchemaColumnCollection.Add("CONFIG_WINDOW_MONITOR_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("SURVGRID_ID", typeof(int), true);
            SyncSchemaTableCollection.Add(syncSchemaTable);
            return syncSchemaTable;
        }

        public SyncSchemaTable Add_CHANNEL_RECORD_FOLDER_LINK_Table()
        {
            // CHANNEL_ID is paired with RECORD_FOLDER_ID as the composite key.
            var syncSchemaTable = new SyncSchemaTable(
                "CHANNEL_RECORD_FOLDER_LINK",
                new List<string> { "CHANNEL_ID", "RECORD_FOLDER_ID" });
            syncSchemaTable.SyncSchemaColumnCollection.Add("CHANNEL_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("RECORD_FOLDER_ID", typeof(int), true);
            SyncSchemaTableCollection.Add(syncSchemaTable);
            return syncSchemaTable;
        }

        public SyncSchemaTable Add_CHANNEL_SCHEDULE_LINK_Table()
        {
            // CHANNEL_ID is paired with SCHEDULE_ID as the composite key, built the same way as
            // the other link tables.
            var syncSchemaTable = new SyncSchemaTable(
                "CHANNEL_SCHEDULE_LINK",
                new List<string> { "CHANNEL_ID", "SCHEDULE_ID" });
            syncSchemaTable.SyncSchemaColumnCollection.Add("CHANNEL_ID", typeof(int), true);
            syncSchemaTable.SyncSchemaColumnCollection.Add("SCHEDULE_ID", typeof(int), true);
            SyncSchemaTableCollection.Add(syncSchemaTable);
            return syncSchemaTable;
        }
    }
}
