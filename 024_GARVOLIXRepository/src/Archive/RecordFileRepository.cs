/*
 * Moves archive recording-file rows between the RECORD_FILE database entity and the
 * MarshalRecordFile model, and reads or deletes them by path, channel, event, time or interval.
 * Read methods each open their own context from GarvolixVmsManager.Get, filter RECORD_FILE, and
 * turn each row into a model through CreateInternal, which also reads the file's size from disk.
 * The write and delete commands that take a connection and transaction run inside the caller's
 * transaction, so committing or rolling back is the caller's job. DeleteCommand(path, maxRows),
 * CollectDatabaseGarbage and GetRecordFilesInInterval open their own connection through
 * GetConnection instead. The overrides near the end supply the RepositoryBase hooks that copy
 * fields in both directions.
 */
#region using

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using JetBrains.Annotations;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.Repository.Interfaces.Archive;
using GARVOLIX.Repository.Linq;
using GARVOLIX.Repository.Utils;
using GARVOLIX.TaskServer.Core;

#endregion

namespace GARVOLIX.Repository.Archive
{
    /// <summary>
    /// Классай реализующий доступ к файлам записей
    /// </summary>
    public class RecordFileRepository : RepositoryBase<RECORD_FILE, MarshalRecordFile>, IRecordFileRepository
    {
        #region IRecordFileRepository impl

        /// <summary>
        /// Найти запись по имени
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public MarshalRecordFile FindByName(string name)
        {
            using (var context = GarvolixVmsManager.Get)
            {
                // PATH.Contains(name) is a substring test, so "cam1" also matches a path
                // containing "cam12". Only the first match in database order is converted, and
                // null is returned when nothing matches.
                var dbRecordFile = context.RECORD_FILE.FirstOrDefault(rf => rf.PATH.Contains(name));
                return dbRecordFile != null ? CreateInternal(dbRecordFile) : null;
            }
        }

        /// <summary>
        /// Получить записи по индексу 
        /// </summary>
        /// <param name="path">путь до индекса</param>
        /// <returns>записи</returns>
        public IEnumerable<MarshalRecordFile> GetFilesByFolder(string path)
        {
            using (var context = GarvolixVmsManager.Get)
            {
                string comparePath = path;

                // Appending the separator keeps a folder from matching its siblings: "D:\rec"
                // becomes "D:\rec\", so a file under "D:\rec2\" is no longer picked up. A path
                // that already ends in a backslash is used as given.
                if (!path.EndsWith("\\"))
                {
                    comparePath = path + "\\";
                }

                // This is still a substring match, so files in nested subfolders of the folder are
                // returned as well.
                IQueryable<RECORD_FILE> dbRecordFiles = context.RECORD_FILE.Where(rf => rf.PATH.Contains(comparePath));

                var models = new List<MarshalRecordFile>();

                // The query is enumerated and copied into a list while the context is still open,
                // so the caller gets materialized models and not a query over a disposed context.
                foreach (RECORD_FILE recordFile in dbRecordFiles)
                {
                    models.Add(CreateInternal(recordFile));
                }
                
                return models;
            }
        }

        /// <summary>
        /// Получить все записи файлов, у которых не выставлена дата конца записи.
        /// </summary>
        /// <param name="dateLimit">Дата, которая устанавливает нижний лимит для запросов</param>
        /// <returns>
        /// Список записей RECORD_FILE, у которых дата начала меньше {dateLimit}
        /// и не выставлена дата конца записи.
        /// </returns>
        public IEnumerable<MarshalRecordFile> GetEntitiesWithNullStopRecord(DateTime dateLimit)
        {
            using (var context = GarvolixVmsManager.Get)
            {
                // START_RECORD must be strictly earlier than dateLimit, and the row must have no
                // stop time yet, meaning its recording was never closed.
                var dbFiles = context.RECORD_FILE.Where(file => file.START_RECORD < dateLimit && file.STOP_RECORD == null);
                var marshalFiles = new List<MarshalRecordFile>();

                foreach (RECORD_FILE dbFile in dbFiles)
                {
                    marshalFiles.Add(CreateInternal(dbFile));
                }

                // AsQueryable only wraps the in-memory list, so any further LINQ the caller
                // applies runs in memory and not in the database.
                return marshalFiles.AsQueryable();
            }
        }


        /// <summary>
        /// Returns a channel's files that have no stop time, matching the channel by its GUID in
        /// Guid.ToString() form (lower-case, with hyphens), which is how GUID columns are compared
        /// throughout this class.
        /// </summary>
        public IEnumerable<MarshalRecordFile> GetEntitiesWithNullStopRecord(Guid channelGuid)
        {
            using (var context = GarvolixVmsManager.Get)
            {
                string sChannelGuid = channelGuid.ToString();

                var dbFiles = context.RECORD_FILE.Where(file => file.CHANNEL.GUID == sChannelGuid && file.STOP_RECORD == null);
                var marshalFiles = new List<MarshalRecordFile>();

                foreach (RECORD_FILE dbFile in dbFiles)
                {
                    marshalFiles.Add(CreateInternal(dbFile));
                }

                return marshalFiles;
            }
        }

        /// <summary>
        /// Получить все записи
        /// </summary>
        /// <returns></returns>
        public IEnumerable<MarshalRecordFile> GetRecordFiles()
        {
            using (var context = GarvolixVmsManager.Get)
            {
                // Because of yield return this is a lazy iterator. The context opens only when
                // enumeration starts and is disposed when enumeration ends or the enumerator is
                // disposed, so the caller has to finish or dispose the enumeration to release it.
                foreach (RECORD_FILE recordFile in context.RECORD_FILE)
                {
                    yield return CreateInternal(recordFile);
                }
            }
        }
        /// <summary>
        /// Получить кол-во всех записей
        /// </summary>
        /// <returns></returns>
        public int GetRecordFilesCount()
        {
            using (var context = GarvolixVmsManager.Get)
            {
                int count = context.RECORD_FILE.Count();
                return count;
            }
        }
        /// <summary>
        /// Получить записи по событию
        /// </summary>
        /// <param name="eventGuid">Guid события</param>
        /// <returns></returns>
        public List<MarshalRecordFile> GetByEventGuid(Guid eventGuid)
        {
            using (var context = GarvolixVmsManager.Get)
            {
                string sEventGuid = eventGuid.ToString();
                // The matching rows are pulled into memory with ToList before CreateInternal runs,
                // so conversion and its disk size lookups happen after the query has completed.
                IEnumerable<RECORD_FILE> dbEntities = context.RECORD_FILE.Where(rf => rf.EVENT.Any(ev => ev.GUID == sEventGuid)).ToList();
                return dbEntities.Select(CreateInternal).ToList();
            }
        }

        #endregion

        #region Команды Create/Delete без IQueryable

        /// <summary>
        /// Создать запись в бид по mEntity
        /// Таким способом, т.к. ID хранятся в бд, из-за этого используется MarshalRecordFile.
        /// </summary>
        /// <param name="mRecordFile">Модель - На момент вызова метода Id должны быть заполнены</param>
        /// <param name="connection">Соединение</param>
        /// <param name="transaction">Транзакция</param>
        public void CreateOrUpdateCommand(MarshalRecordFile mRecordFile, IDbConnection connection, IDbTransaction transaction)
        {
            // Event GUIDs are sent in comma-separated batches of at most 200 per procedure call.
            // For example, 450 events give batches of 200, 200 and 50, which means three calls.
            const int eventPerCall = 200;
            uint eventCount = 0;


            var eventGuidsList = new List<string>(); // Список склеенных строк по 200 guid в каждой, для обработки триггером в бд.
            var events = new StringBuilder();

            foreach (Guid eventGuid in mRecordFile.Events)
            {
                // A batch is closed only when the next GUID would be the 201st, so exactly 200
                // events stay in one batch while 201 events split into 200 and 1.
                if (eventCount >= eventPerCall)
                {
                    eventCount = 0;
                    eventGuidsList.Add(events.ToString());
                    events = new StringBuilder();
                }
                // Each GUID is followed by a comma, so every batch string ends with a trailing
                // comma, for example "g1,g2,".
                events.AppendFormat("{0},", eventGuid);
                eventCount++;
            }
            // The last batch is always added, even when empty. A file with no events therefore
            // still produces one call carrying an empty event string, so its own fields are still
            // written.
            eventGuidsList.Add(events.ToString());

            for (int i = 0; i < eventGuidsList.Count; i++)
            {
                using (IDbCommand command = connection.CreateCommand())
                {
                    // Every call repeats the same file fields; only the event batch and the
                    // add-only flag change between calls.
                    command.CommandText = "RECORD_FILE_UPDATE_OR_UPDATE";
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    command.Transaction = transaction;

                    AddParameter(command.Parameters, "@P_GUID", mRecordFile.Guid);
                    AddParameter(command.Parameters, "@P_CHANNEL_GUID", mRecordFile.ChannelGuid);
                    AddParameter(command.Parameters, "@P_PATH", mRecordFile.FilePath);
                    AddParameter(command.Parameters, "@P_START_RECORD", mRecordFile.StartRecord);
                    AddParameter(command.Parameters, "@P_STOP_RECORD", mRecordFile.StopRecord);
                    AddParameter(command.Parameters, "@P_FPS", mRecordFile.Fps);
                    AddParameter(command.Parameters, "@P_ENCODE_MODE", mRecordFile.EncodeMode);
                    AddParameter(command.Parameters, "@P_VENDOR", mRecordFile.VendorId);

                    // The audio mode enum is passed as its integer value.
                    AddParameter(command.Parameters, "@P_AUDIO_CODEC", (int)mRecordFile.AudioEncodeMode);

                    AddParameter(command.Parameters, "@P_EVENT_GUIDS", eventGuidsList[i]);
                    // Only the first call sends 0; later calls send 1, so they only add their
                    // batch of events to the same file.
                    AddParameter(command.Parameters, "@P_IS_ONLY_ADD_EVENTS", i > 0 ? 1 : 0);

                    command.ExecuteNonQuery();
                }
            }
            eventGuidsList.Clear();
        }
        /// <summary>
        /// Удалить запись по пути
        /// </summary>
        /// <param name="path"></param>
        /// <param name="maxRows"></param>
        /// <returns></returns>
        public int DeleteCommand(string path, int maxRows = 1000)
        {
            // Opens and closes its own connection with no explicit transaction, so it is
            // independent of any caller transaction.
            using (IDbConnection connection = GetConnection())
            {
                connection.Open();
                using (IDbCommand command = connection.CreateCommand())
                {
                    command.CommandText = "RECORD_FILE_DELETE_BY_PATH";
                    command.CommandType = System.Data.CommandType.StoredProcedure;
                    AddParameter(command.Parameters, "@P_PATH", path);
                    // maxRows is passed on to the procedure and defaults to 1000 when omitted.
                    AddParameter(command.Parameters, "@P_MAX_ROWS", maxRows);
                    // The direct cast needs the procedure to return a non-null Int32: a null
                    // result throws NullReferenceException and any other type throws
                    // InvalidCastException.
                    return (int)command.ExecuteScalar();
                }
            }
        }
        /// <summary>
        /// Удалить запись
        /// </summary>
        /// <param name="mRecordFile"></param>
        /// <param name="connection"></param>
        /// <param name="transaction"></param>
        public void DeleteCommand(MarshalRecordFile mRecordFile, IDbConnection connection, IDbTransaction transaction)
        {
            using (IDbCommand command = connection.CreateCommand())
            {
                command.Transaction = transaction;
                // Deletes by exact GUID inside the caller's transaction. Nothing here removes
                // event links explicitly.
                command.CommandText = "DELETE FROM RECORD_FILE WHERE GUID = @GUID";
                AddParameter(command.Parameters, "@GUID", mRecordFile.Guid);
                command.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Удалить запись
        /// </summary>
        /// <param name="path"></param>
        /// <param name="connection"></param>
        /// <param name="transaction"></param>
        public void DeleteCommand(string path, IDbConnection connection, IDbTransaction transaction)
        {
            using (IDbCommand command = connection.CreateCommand())
            {
                command.Transaction = transaction;
                // This is an exact PATH comparison, unlike the substring matching the read methods
                // use.
                command.CommandText = "DELETE FROM RECORD_FILE WHERE PATH = @path";
                AddParameter(command.Parameters, "@path", path);
                command.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Сбор мусора, только для тестов.
        /// Вызов команд с транзакцией Stability = TRUE, вызывает ошибку сбора мусора в бд.
        /// </summary>
        /// <param name="time"></param>
        [UsedImplicitly]
        public void CollectDatabaseGarbage(DateTime time)
        {
            using (IDbConnection connection = GetConnection())
            {
                connection.Open();
                // The transaction is read-only read committed with record versioning, so it reads
                // the latest committed row versions without waiting on writers.
                using (FbTransaction transaction = ((FbConnection)connection).BeginTransaction(new FbTransactionOptions { TransactionBehavior = FbTransactionBehavior.Read | FbTransactionBehavior.ReadCommitted | FbTransactionBehavior.RecVersion }))
                {
                    using (IDbCommand command = connection.CreateCommand())
                    {
                        command.Transaction = transaction;
                        command.CommandText = @"SELECT COUNT(*) FROM RECORD_FILE WHERE START_RECORD <= @STARTTIME";
                        AddParameter(command.Parameters, "@STARTTIME", time);
                        // The count is discarded. The statement runs only to make the server read
                        // through the matching RECORD_FILE rows, and the short transaction is
                        // committed right after.
                        command.ExecuteScalar();

                        transaction.Commit();
                    }
                }
                // A second, separate read-only transaction does the same full read over the
                // event-to-file link table.
                using (FbTransaction transaction = ((FbConnection)connection).BeginTransaction(new FbTransactionOptions { TransactionBehavior = FbTransactionBehavior.Read | FbTransactionBehavior.ReadCommitted | FbTransactionBehavior.RecVersion }))
                {
                    using (IDbCommand command = connection.CreateCommand())
                    {
                        command.Transaction = transaction;
                        command.CommandText = @"SELECT COUNT(*) FROM EVENT_RECORD_FILE_LINK";
                        command.ExecuteScalar();

                        transaction.Commit();
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns the files of a channel that overlap the interval, with finished recordings only,
        /// sorted by start time, each with its on-disk size filled in when readable.
        /// </summary>
        public IEnumerable<MarshalRecordFile> GetRecordFilesInInterval(Guid channel, DateTime from, DateTime till)
        {
            // Swapped bounds are accepted: asking from 11:00 till 10:00 is handled as 10:00 to
            // 11:00.
            if (from > till)
            {
                DateTime temp = from;
                from = till;
                till = temp;
            }

            var list = new List<MarshalRecordFile>();

            using (IDbConnection connection = GetConnection())
            {
                connection.Open();

                using (IDbCommand command = connection.CreateCommand())
                {
                    // A row matches if it starts inside the range, stops inside it, or covers the
                    // whole range. For the range 10:00–11:00, a file 09:30–10:15 matches by its
                    // stop and a file 09:00–12:00 matches by covering it. The last condition
                    // excludes zero-length files and files with a NULL STOP_RECORD, because a
                    // comparison with NULL is not true.
                    command.CommandText = @"SELECT
                                                RECORD_FILE.GUID AS GUID,
                                                CHANNEL.GUID AS CHANNEL_GUID,
                                                RECORD_FILE.PATH AS PATH, 
                                                RECORD_FILE.START_RECORD AS START_RECORD, 
                                                RECORD_FILE.STOP_RECORD AS STOP_RECORD, 
                                                RECORD_FILE.FPS AS FPS, 
                                                RECORD_FILE.ENCODE_MODE AS ENCODE_MODE, 
                                                RECORD_FILE.VENDOR AS VENDOR, 
                                                RECORD_FILE.AUDIO_CODEC AS AUDIO_CODEC
                                            FROM  RECORD_FILE AS RECORD_FILE
                                            INNER JOIN CHANNEL AS CHANNEL ON RECORD_FILE.CHANNEL_ID = CHANNEL.ID
                                            WHERE
                                             (((CHANNEL.GUID = @P_CHANNEL_GUID))
                                             AND ((((RECORD_FILE.START_RECORD >= @P_START_RECORD)
                                             AND (RECORD_FILE.START_RECORD <= @P_STOP_RECORD)) OR ((RECORD_FILE.STOP_RECORD >= @P_START_RECORD)
                                             AND (RECORD_FILE.STOP_RECORD <= @P_STOP_RECORD))) OR ((RECORD_FILE.START_RECORD <= @P_START_RECORD)
                                             AND (@P_STOP_RECORD <= RECORD_FILE.STOP_RECORD)))) AND ((CAST(RECORD_FILE.START_RECORD AS TIMESTAMP)) < RECORD_FILE.STOP_RECORD)";

                    AddParameter(command.Parameters, "@P_CHANNEL_GUID", channel.ToString());
                    AddParameter(command.Parameters, "@P_START_RECORD", from);
                    AddParameter(command.Parameters, "@P_STOP_RECORD", till);


                    IDataReader reader = command.ExecuteReader();

                    while (reader.Read())
                    {
                        // Rows with a NULL GUID are skipped entirely.
                        if (reader["GUID"] != DBNull.Value)
                        {
                            // NULL columns get defaults: ENCODE_MODE becomes 7 and is then checked
                            // by ParseEncodeMode, while FPS and VENDOR become 0.
                            var marRecordFile = new MarshalRecordFile(ServerNodeParameters.Instance.CurrentServer)
                            {
                                Guid = Guid.Parse(reader["GUID"].ToString()),
                                ChannelGuid = Guid.Parse(reader["CHANNEL_GUID"].ToString()),
                                FilePath = reader["PATH"].ToString(),
                                StartRecord = (DateTime)reader["START_RECORD"],
                                EncodeMode = ParseEncodeMode(reader["ENCODE_MODE"] != DBNull.Value ? (int)reader["ENCODE_MODE"] : 7),
                                Fps = reader["FPS"] != DBNull.Value ? byte.Parse(reader["FPS"].ToString()) : (byte)0,
                                VendorId = reader["VENDOR"] != DBNull.Value ? int.Parse(reader["VENDOR"].ToString()) : 0
                            };

                            // StopRecord is left unset when the column is NULL.
                            if (reader["STOP_RECORD"] != DBNull.Value)
                            {
                                marRecordFile.StopRecord = (DateTime)reader["STOP_RECORD"];
                            }

                            // Each row costs a file system lookup; an unreadable or missing file
                            // simply leaves the size unset.
                            LoadFileSize(marRecordFile);

                            list.Add(marRecordFile);
                        }
                    }
                }
            }

            // Sorting happens in memory, after all rows have been read and the connection closed.
            return list.OrderBy(rf => rf.StartRecord).ToList();
        }

        /// <summary>
        /// Maps a stored integer to the enum. Any value that is not a defined member, for example
        /// 42 if it is not declared, is replaced by 255 before the cast.
        /// </summary>
        private static MarshalEncodeModes ParseEncodeMode(int dbEncodeMode)
        {
            if (!Enum.IsDefined(typeof(MarshalEncodeModes), dbEncodeMode))
            {
                dbEncodeMode = 255;
            }

            return (MarshalEncodeModes)dbEncodeMode;
        }

        /// <summary>
        /// Finds a file of the channel that contains the given moment, or null if none does.
        /// </summary>
        public MarshalRecordFile GetRecordFileByTime(Guid channelGuid, DateTime recordFileTime)
        {
            using (GarvolixVmsManager context = GarvolixVmsManager.Get)
            {
                string sChannelGuid = channelGuid.ToString();
                var time = (DateTime?)recordFileTime;

                // Both ends are inclusive, and a file still recording (no stop time) matches any
                // moment at or after its start.
                List<RECORD_FILE> dbEntities = context.RECORD_FILE.Where(file =>
                                          file.CHANNEL.GUID == sChannelGuid &&
                                          file.START_RECORD <= recordFileTime &&
                                          (file.STOP_RECORD == null || file.STOP_RECORD >= time)).ToList();

                // If several files match, the first one in database order is returned, because no
                // ordering is applied.
                if (dbEntities.Any())
                {
                    RECORD_FILE first = dbEntities.FirstOrDefault();

                    return CreateInternal(first);
                }
               
            }

            return null;
        }

        /// <summary>
        /// Counts the channel's files that overlap the interval, accepting swapped bounds the same
        /// way GetRecordFilesInInterval does.
        /// </summary>
        public int GetRecordFilesNumberInInterval(Guid channel, DateTime from, DateTime till)
        {
            if (from > till)
            {
                DateTime temp = from;
                from = till;
                till = temp;
            }

            string sChannelGuid = channel.ToString();

            using (var context = GarvolixVmsManager.Get)
            {
                IQueryable<RECORD_FILE> query = context.RECORD_FILE.Where(rf => rf.CHANNEL != null && rf.CHANNEL.GUID == sChannelGuid);
                // The final predicate counts only rows whose start is before their stop, so
                // open-ended and zero-length files are left out.
                int number = query.BelongsToTheInterval(rf => rf.START_RECORD, rf => rf.STOP_RECORD, from, till).Count(rf => rf.START_RECORD < rf.STOP_RECORD);
                return number;
            }
        }

        /// <summary>
        /// Copies only the stop time from the model to the stored row with the same GUID and saves
        /// it.
        /// </summary>
        public void SetStop(MarshalRecordFile targetFile)
        {
            using (GarvolixVmsManager context = GarvolixVmsManager.Get)
            {
                string sGuid = targetFile.Guid.ToString();

                RECORD_FILE file = context.RECORD_FILE.FirstOrDefault(f => f.GUID == sGuid);
                // An unknown GUID is ignored without error, and nothing is saved.
                if (file != null)
                {
                    file.STOP_RECORD = targetFile.StopRecord;
                    context.SaveChanges();
                }
            }
        }

        #region Overrides of RepositoryBase<RECORD_FILE,MarshalRecordFile>

        protected override MarshalRecordFile CreateMarshalEntity()
        {
            // Every model created here is tied to the current server node.
            return new MarshalRecordFile(ServerNodeParameters.Instance.CurrentServer);
        }

        protected override int GetId(RECORD_FILE dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(RECORD_FILE dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void BeforeRemove(RECORD_FILE dbEntity)
        {
            // Clears the file's event collection before the row is removed, so its links to events
            // go away with it.
            dbEntity.EVENT.Clear();
        }

        /// <summary>
        /// Entity to model copy. The channel GUID is looked up from CHANNEL_ID, and the encode mode
        /// passes through ParseEncodeMode so undefined values become 255.
        /// </summary>
        protected override void Update(MarshalRecordFile mEntity, RECORD_FILE dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.ChannelGuid = GetDbGuid<CHANNEL>(dbEntity.CHANNEL_ID, ch => ch.GUID);
            mEntity.FilePath = dbEntity.PATH;
            mEntity.StartRecord = dbEntity.START_RECORD;
            mEntity.StopRecord = dbEntity.STOP_RECORD;
            mEntity.EncodeMode = ParseEncodeMode(dbEntity.ENCODE_MODE);
            // FPS is narrowed to byte, so the model holds values 0–255 only.
            mEntity.Fps = (byte)dbEntity.FPS;
            mEntity.VendorId = dbEntity.VENDOR;
        }

        /// <summary>
        /// Model to entity copy. The ID is resolved from the model's Guid, and the channel ID is
        /// resolved by the channel's GUID column.
        /// </summary>
        protected override void Update(RECORD_FILE dbEntity, MarshalRecordFile mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.START_RECORD = mEntity.StartRecord;
            dbEntity.STOP_RECORD = mEntity.StopRecord;
            dbEntity.PATH = mEntity.FilePath;
            dbEntity.CHANNEL_ID = GetDbId<CHANNEL>(mEntity.ChannelGuid, ch => ch.ID, "GUID");
            dbEntity.FPS = mEntity.Fps;
            dbEntity.ENCODE_MODE = (int)mEntity.EncodeMode;
            dbEntity.VENDOR = mEntity.VendorId;

            // Converts the model's event GUIDs to strings so they can be compared with the EVENT
            // table's GUID column.
            List<string> sGuids = mEntity.Events.Select(ev => ev.ToString()).ToList();

            // The links are replaced wholesale: the old set is cleared, then set to the EVENT rows
            // whose GUIDs the model lists. Model GUIDs with no EVENT row are dropped without
            // notice.
            dbEntity.EVENT.Clear();
            dbEntity.EVENT = context.EVENT.Where(rf => sGuids.Contains(rf.GUID)).ToList();
        }

        /// <summary>
        /// Sets SizeOnServer only when the file exists. File.Exists returns false for a null or
        /// empty path, and any exception leaves the size untouched.
        /// </summary>
        private static void LoadFileSize(MarshalRecordFile mEntity)
        {
            try
            {
                if (File.Exists(mEntity.FilePath))
                {
                    FileInfo fi = new FileInfo(mEntity.FilePath);
                    mEntity.SizeOnServer = fi.Length;
                }
            }
            catch (System.Exception)
            {
                // ничего не делаем
            }
        }

        /// <summary>
        /// Needs the CHANNEL navigation to be available and non-null, and both GUID strings to be
        /// well formed, because Guid.Parse throws otherwise.
        /// </summary>
        public static MarshalRecordFile CreateInternal(RECORD_FILE recordFile)
        {
            var mRecordFile = new MarshalRecordFile(ServerNodeParameters.Instance.CurrentServer)
            {
                Guid = Guid.Parse(recordFile.GUID),
                ChannelGuid = Guid.Parse(recordFile.CHANNEL.GUID),
                FilePath = recordFile.PATH,
                StartRecord = recordFile.START_RECORD,
                StopRecord = recordFile.STOP_RECORD,
                EncodeMode = ParseEncodeMode(recordFile.ENCODE_MODE),
                Fps = (byte)recordFile.FPS,
                VendorId = recordFile.VENDOR
            };

            // Every conversion touches the disk to read the file size, which adds cost to large
            // result sets.
            LoadFileSize(mRecordFile);

            return mRecordFile;
        }

        /// <summary>
        /// Builds a new entity from the model without an ID or event links. Only the channel ID is
        /// resolved from the database.
        /// </summary>
        public static RECORD_FILE CreateInternal(MarshalRecordFile recordFile)
        {
            var dbRecordFile = new RECORD_FILE
            {
                GUID = recordFile.Guid.ToString(),
                PATH = recordFile.FilePath,
                START_RECORD = recordFile.StartRecord,
                STOP_RECORD = recordFile.StopRecord,
                ENCODE_MODE = (int)recordFile.EncodeMode,
                FPS = recordFile.Fps,
                VENDOR = recordFile.VendorId
            };
            // Opens a separate context just to look up the channel, independent of any context the
            // caller holds.
            using (GarvolixVmsManager context = GarvolixVmsManager.Get)
            {
                string sChannelGuid = recordFile.ChannelGuid.ToString();
                CHANNEL channel = context.CHANNEL.FirstOrDefault(ch => ch.GUID == sChannelGuid);

                // If the channel GUID is unknown, CHANNEL_ID keeps its default value.
                if (channel != null)
                    dbRecordFile.CHANNEL_ID = channel.ID;
            }
            return dbRecordFile;
        }

        #endregion
    }
}
