using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.Repository.Interfaces.SystemLogs;
using GARVOLIX.TaskServer.Core;
using System;

namespace GARVOLIX.Repository.SystemLogs
{
    /// <summary>
    /// Clase que implementa el repositorio para los tipos generales de evento del Sistema
    /// </summary>
    public class EventGeneralTypeRepository : RepositoryBase<EVENT_GENERAL_TYPE, MarshalEventGeneralType>, IEventGeneralTypeRepository
    {
        #region IRepositoryBase<MarshalEventGeneralType> Members

        /// <summary>
        /// Método que crea una nueva instancia de una entidad mashalizable
        /// </summary>
        /// <returns>Entidad mashalizable</returns>
        protected override MarshalEventGeneralType CreateMarshalEntity()
        {
            // Each transfer object is created for the current server node, so entities mapped here
            // carry that node's identity.
            return new MarshalEventGeneralType(ServerNodeParameters.Instance.CurrentServer);
        }

        protected override Int32 GetId(EVENT_GENERAL_TYPE dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(EVENT_GENERAL_TYPE dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void BeforeRemove(EVENT_GENERAL_TYPE dbEntity)
        {
            // Subtypes are detached from the general type before removal, so deleting a type with
            // subtypes does not leave them pointing at a removed row.
            dbEntity.EVENT_SUBTYPE.Clear();
        }

        /// <summary>
        /// Operación que actualiza la entidad mashalizable con los datos de la entidad de base de datos
        /// </summary>
        /// <param name="mEntity">Entidad mashalizable</param>
        /// <param name="dbEntity">Entidad de base de datos</param>
        protected override void Update(MarshalEventGeneralType mEntity, EVENT_GENERAL_TYPE dbEntity, GarvolixVmsManager context)
        {
            // The stored GUID text must parse as a Guid. An empty or malformed value throws a
            // FormatException here.
            mEntity.Guid = new Guid(dbEntity.GUID);
            mEntity.Name = dbEntity.NAME;
        }


        /// <summary>
        /// Operación que actualiza la entidad de base de datos con los datos de la entidad mashalizable
        /// </summary>
        /// <param name="dbEntity">Entidad de base de datos</param>
        /// <param name="mEntity">Entidad mashalizable</param>
        protected override void Update(EVENT_GENERAL_TYPE dbEntity, MarshalEventGeneralType mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // The database ID is taken from the GUID, so the GUID, not the numeric ID, is the key
            // that identifies the record across the mapping.
            dbEntity.ID = GetDbId(mEntity.Guid);
            // Guid.ToString() gives the hyphenated "D" format, which is the same text that the
            // read path parses back.
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.NAME = mEntity.Name;
        }
        #endregion


    }
}
