using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.Repository.Interfaces.SystemLogs;
using GARVOLIX.TaskServer.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GARVOLIX.Repository.SystemLogs
{
    /// <summary>
    /// Clase que implementa el repositorio para los subtipos de evento del Sistema
    /// </summary>
    public class EventSubtypeRepository : RepositoryBase<EVENT_SUBTYPE, MarshalEventSubtype>, IEventSubtypeRepository
    {

        #region IEventSubtypeRepository Members

        public List<MarshalEventSubtype> GetAll(Guid idEventGeneralType)
        {
            // The key includes the general type GUID, so each general type has its own cache
            // entry.
            string cacheKey = "EventConcreteTypeRepository_GetAll_" + idEventGeneralType;
            List<MarshalEventSubtype> list;
            if (_repositoryCache.GetList(cacheKey, out list))
            {
                return list;
            }

            List<MarshalEventSubtype> lista;
            using (GarvolixVmsManager context = GarvolixVmsManager.Get)
            {
                // The GUID is turned into a string outside the query because the GUID column is
                // text and the comparison has to be made against text.
                string sEventGeneralType = idEventGeneralType.ToString();
                lista = new List<MarshalEventSubtype>();
                // Subtypes that have no general type are skipped, so orphaned rows never appear in
                // the result. An unknown GUID gives an empty list, not null.
                foreach (var EVENT_SUBTYPE in context.EVENT_SUBTYPE.Where(st => st.EVENT_GENERAL_TYPE != null && st.EVENT_GENERAL_TYPE.GUID == sEventGeneralType))
                {
                    var marshalEventSubtype = CreateMarshalEntity();
                    // Each row is mapped while the context is still open, because Update resolves
                    // the parent GUID through a database lookup.
                    Update(marshalEventSubtype, EVENT_SUBTYPE, context);
                    lista.Add(marshalEventSubtype);
                }
            }

            return lista;
        }

        #endregion



        #region IRepositoryBase<MarshalEventSubtype> Members
        /// <summary>
        /// Método que crea una nueva instancia de una entidad mashalizable
        /// </summary>
        /// <returns>Entidad mashalizable</returns>
        protected override MarshalEventSubtype CreateMarshalEntity()
        {
            return new MarshalEventSubtype(ServerNodeParameters.Instance.CurrentServer);
        }

        protected override Int32 GetId(EVENT_SUBTYPE dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(EVENT_SUBTYPE dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void BeforeRemove(EVENT_SUBTYPE dbEntity)
        {
            // Concrete types are detached before the subtype is removed, the same rule that
            // general types apply to their subtypes.
            dbEntity.EVENT_CONCRETE_TYPE.Clear();
        }

        /// <summary>
        /// Operación que actualiza la entidad mashalizable con los datos de la entidad de base de datos
        /// </summary>
        /// <param name="mEntity">Entidad mashalizable</param>
        /// <param name="dbEntity">Entidad de base de datos</param>
        protected override void Update(MarshalEventSubtype mEntity, EVENT_SUBTYPE dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = new Guid(dbEntity.GUID);
            // The parent is stored by numeric ID, so it is turned back into a GUID for the
            // transfer object.
            mEntity.EventGeneralTypeGuid = this.GetDbGuid<EVENT_GENERAL_TYPE>(dbEntity.EVENT_GENERAL_TYPE_ID, (EVENT_GENERAL_TYPE type) => type.GUID);
            mEntity.Name = dbEntity.NAME;
        }


        /// <summary>
        /// Operación que actualiza la entidad de base de datos con los datos de la entidad mashalizable
        /// </summary>
        /// <param name="dbEntity">Entidad de base de datos</param>
        /// <param name="mEntity">Entidad mashalizable</param>
        protected override void Update(EVENT_SUBTYPE dbEntity, MarshalEventSubtype mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            // The parent GUID is resolved to its numeric ID by matching the GUID column. This
            // needs the general type to exist before its subtypes are saved.
            dbEntity.EVENT_GENERAL_TYPE_ID = this.GetDbId<EVENT_GENERAL_TYPE>(mEntity.EventGeneralTypeGuid, (EVENT_GENERAL_TYPE type) => type.ID, "GUID");
            dbEntity.NAME = mEntity.Name;
        }

        #endregion
    }
}
