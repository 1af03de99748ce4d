using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.Repository.Interfaces;
using GARVOLIX.Repository.Interfaces.SystemLogs;
using GARVOLIX.TaskServer.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GARVOLIX.Repository.SystemLogs
{
    /// <summary>
    /// Clase que implementa el repositorio para la traza del Sistema
    /// </summary>
    public class SystemLogRepository : RepositoryBase<SYSTEM_LOG, MarshalSystemLog>, ISystemLogRepository
    {
        /// <summary>
        /// Operación que elimina los registros de la traza del sistema con una fecha inferior a la indicada
        /// </summary>
        /// <param name="date">Fecha</param>
        /// <returns>Operación realizada satisfactoriamente?</returns>
        public bool Clear(DateTime date)
        {
            bool deleted;
            using (var context = GarvolixVmsManager.Get)
            {
                try
                {
                    // The comparison is strict, so entries stamped exactly at the given date are
                    // kept. Matching rows are loaded into memory before removal, so a wide cutoff
                    // can load many rows.
                    List<SYSTEM_LOG> toDelete = context.SYSTEM_LOG.Where(systemLogRecord => systemLogRecord.DATETIME < date).ToList();
                    // The method returns true only when at least one row was removed. A cutoff
                    // that matches nothing returns false, the same result as a failure.
                    deleted = (toDelete.Count > 0);
                    context.SYSTEM_LOG.RemoveRange(toDelete);
                    context.SaveChanges();
                }
                catch
                {
                    // Any failure in the query or the save is reported as false, and the exception
                    // is not passed on.
                    return false;
                }
            }
            return deleted;
        }

        /// <summary>
        /// The insert goes through a stored procedure on a connection and transaction owned by the
        /// caller. The caller commits and disposes them.
        /// </summary>
        public void CreateCommand(MarshalSystemLog mSystemLog, IDbConnection connection, IDbTransaction transaction)
        {
            using (IDbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = "SYSTEM_LOG_INSERT";
                cmd.CommandType = CommandType.StoredProcedure;
                // The command has to be enlisted in the caller's transaction. An open transaction
                // on the connection rejects commands without it.
                cmd.Transaction = transaction;

                AddParameter(cmd.Parameters, "@P_GUID", mSystemLog.Guid);
                // The concrete type is sent as a GUID and resolved inside the procedure, not
                // through the ID lookup that Update uses.
                AddParameter(cmd.Parameters, "@P_EVENT_CONCRETE_TYPE_GUID", mSystemLog.EventConcreteTypeGuid);
                AddParameter(cmd.Parameters, "@P_DATETIME", mSystemLog.Date);
                AddParameter(cmd.Parameters, "@P_USERNAME", mSystemLog.Username);
                AddParameter(cmd.Parameters, "@P_MESSAGE", mSystemLog.Message);
                AddParameter(cmd.Parameters, "@P_DEVICE_TXT", mSystemLog.Device);
                AddParameter(cmd.Parameters, "@P_CHANNEL_TXT", mSystemLog.Channel);

                cmd.ExecuteNonQuery();
            }
        }

        #region IRepositoryBase<MarshalSystemLog> Members
        /// <summary>
        /// Método que crea una nueva instancia de una entidad mashalizable
        /// </summary>
        /// <returns>Entidad mashalizable</returns>
        protected override MarshalSystemLog CreateMarshalEntity()
        {
            return new MarshalSystemLog(ServerNodeParameters.Instance.CurrentServer);
        }

        protected override Int32 GetId(SYSTEM_LOG dbEntity)
        {
            // The key column for log entries is RECORD_ID, not ID as in the type tables.
            return dbEntity.RECORD_ID;
        }

        protected override string GetGuid(SYSTEM_LOG dbEntity)
        {
            return dbEntity.GUID;
        }

        /// <summary>
        /// Log entries own no child collections, so nothing needs detaching before removal.
        /// </summary>
        protected override void BeforeRemove(SYSTEM_LOG dbEntity)
        {
        }

        /// <summary>
        /// Operación que actualiza la entidad mashalizable con los datos de la entidad de base de datos
        /// </summary>
        /// <param name="mEntity">Entidad mashalizable</param>
        /// <param name="dbEntity">Entidad de base de datos</param>
        protected override void Update(MarshalSystemLog mEntity, SYSTEM_LOG dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = new Guid(dbEntity.GUID);
            mEntity.Channel = dbEntity.CHANNEL_TXT;
            mEntity.Date = dbEntity.DATETIME;
            mEntity.Device = dbEntity.DEVICE_TXT;
            // The concrete type is stored by ID and mapped back to its GUID. This needs a database
            // lookup for every entry.
            mEntity.EventConcreteTypeGuid = this.GetDbGuid<EVENT_CONCRETE_TYPE>(dbEntity.EVENT_CONCRETE_TYPE_ID, (EVENT_CONCRETE_TYPE ect) => ect.GUID);
            mEntity.Message = dbEntity.MESSAGE;
            mEntity.Username = dbEntity.USERNAME;
        }


        /// <summary>
        /// Operación que actualiza la entidad de base de datos con los datos de la entidad mashalizable
        /// </summary>
        /// <param name="dbEntity">Entidad de base de datos</param>
        /// <param name="mEntity">Entidad mashalizable</param>
        protected override void Update(SYSTEM_LOG dbEntity, MarshalSystemLog mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            dbEntity.RECORD_ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.CHANNEL_TXT = mEntity.Channel;
            dbEntity.DATETIME = mEntity.Date;
            dbEntity.DEVICE_TXT = mEntity.Device;
            // The concrete type must already exist under this GUID before the entry is saved.
            dbEntity.EVENT_CONCRETE_TYPE_ID = this.GetDbId<EVENT_CONCRETE_TYPE>(mEntity.EventConcreteTypeGuid, (EVENT_CONCRETE_TYPE ect) => ect.ID, "GUID");
            dbEntity.MESSAGE = mEntity.Message;
            dbEntity.USERNAME = mEntity.Username;
        }


        #endregion


    }
}
