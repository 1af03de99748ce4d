/*
 * System log repository with a date-based Clear and a create call that runs on a caller-supplied
 * connection and transaction.
 */
namespace GARVOLIX.Repository.Interfaces.SystemLogs
{
    using System;
    using System.Data;

    using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
    using GARVOLIX.Repository.Interfaces.Utils;

    public interface ISystemLogRepository : IRepository<MarshalSystemLog>
    {
        /// <summary>
        /// Returns a bool for the given date.
        /// </summary>
        bool Clear(DateTime date);

        void CreateCommand(MarshalSystemLog mSystemLog, IDbConnection connection, IDbTransaction transaction);
    }
}
