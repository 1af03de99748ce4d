/*
 * Declares data access for record-file entities on top of the generic repository operations. It
 * adds lookups by channel and time interval, by name, by folder path and by event Guid. Several
 * write and delete members take an IDbConnection and an IDbTransaction, so the caller opens the
 * connection and transaction and decides when to commit.
 */
namespace GARVOLIX.Repository.Interfaces.Archive
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using GARVOLIX.MarshalObjects.Marshal.Archive;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface IRecordFileRepository : IRepository<MarshalRecordFile>
    {
        /// <summary>
        /// Returns the matching entities, while GetRecordFilesNumberInInterval takes the same
        /// channel, from and till arguments and returns only an int count.
        /// </summary>
        IEnumerable<MarshalRecordFile> GetRecordFilesInInterval(Guid channel, DateTime from, DateTime till);

        int GetRecordFilesNumberInInterval(Guid channel, DateTime from, DateTime till);

        MarshalRecordFile FindByName(string name);

        IEnumerable<MarshalRecordFile> GetFilesByFolder(string path);

        IEnumerable<MarshalRecordFile> GetEntitiesWithNullStopRecord(DateTime dateLimit);

        IEnumerable<MarshalRecordFile> GetEntitiesWithNullStopRecord(Guid channelGuid);

        IEnumerable<MarshalRecordFile> GetRecordFiles();

        int GetRecordFilesCount();

        List<MarshalRecordFile> GetByEventGuid(Guid eventGuid);

        void CreateOrUpdateCommand(MarshalRecordFile mRecordFile, IDbConnection connection, IDbTransaction transaction);

        /// <summary>
        /// The only delete overload without a connection parameter; maxRows defaults to 1000 and an
        /// int is returned.
        /// </summary>
        int DeleteCommand(string path, int maxRows = 1000);

        void DeleteCommand(MarshalRecordFile mRecordFile, IDbConnection connection, IDbTransaction transaction);

        void DeleteCommand(string path, IDbConnection connection, IDbTransaction transaction);

        void SetStop(MarshalRecordFile targetFile);

        MarshalRecordFile GetRecordFileByTime(Guid channelGuid, DateTime recordFileTime);

        void CollectDatabaseGarbage(DateTime time);
    }
}
