/*
 * Loads and saves the concrete types of system log events, each belonging to one event subtype,
 * mapping EVENT_CONCRETE_TYPE rows to MarshalEventConcreteType objects on top of RepositoryBase.
 * GetAll returns every concrete type of one subtype, and GetById returns one by its integer key.
 * Both check the shared repository cache first and store what they load under a method-specific
 * key. The mapping overrides convert the subtype link between its database ID and its GUID through
 * the base GetDbGuid and GetDbId helpers.
 */
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.Repository.DataCaching;
using GARVOLIX.Repository.Interfaces.SystemLogs;
using GARVOLIX.TaskServer.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GARVOLIX.Repository.SystemLogs
{
    public class EventConcreteTypeRepository : RepositoryBase<EVENT_CONCRETE_TYPE, MarshalEventConcreteType>, IEventConcreteTypeRepository
    {
        #region Public methods

        public List<MarshalEventConcreteType> GetAll(Guid idEventSubType)
        {
            string key = "EventConcreteTypeRepository_GetAll_" + idEventSubType;

            List<MarshalEventConcreteType> result;

            if (_repositoryCache.GetList(key, out result))
            {
                return result;
            }
            using (GarvolixVmsManager context = GarvolixVmsManager.Get)
            {
                string sEventSubTypeGuid = idEventSubType.ToString();

                result = new List<MarshalEventConcreteType>();
                IQueryable<EVENT_CONCRETE_TYPE> bdEventConcreteTypes =
                    context.EVENT_CONCRETE_TYPE.Where(st => st.EVENT_SUBTYPE != null && st.EVENT_SUBTYPE.GUID == sEventSubTypeGuid);

                foreach (EVENT_CONCRETE_TYPE databaseEntity in bdEventConcreteTypes)
                {
                    MarshalEventConcreteType marshalEntity = CreateMarshalEntity();
                    Update(marshalEntity, databaseEntity, context);
                    result.Add(marshalEntity);
                }

                _repositoryCache.Put(key, result);
                return result;
            }
        }

        public MarshalEventConcreteType GetById(int id)
        {
            string key = "EventConcreteTypeRepository_GetById_" + id;

            MarshalEventConcreteType result;

            if (_repositoryCache.Get(key, out result))
            {
                return result;
            }

            using (GarvolixVmsManager context = GarvolixVmsManager.Get)
            {

                // Find looks the row up by primary key, so id is the database ID rather than the
                // GUID.
                EVENT_CONCRETE_TYPE databaseEntity = context.EVENT_CONCRETE_TYPE.Find(id);

                if (databaseEntity != null)
                {
                    MarshalEventConcreteType marshalEntity = CreateMarshalEntity();

                    Update(marshalEntity, databaseEntity, context);
                    _repositoryCache.Put(key, marshalEntity);

                    return marshalEntity;
                }
                // A missing row is stored too, as null, under the same key.
                _repositoryCache.Put(key, null);
                return null;
            }
        }
        #endregion


        #region RepositoryBase

        protected override MarshalEventConcreteType CreateMarshalEntity()
        {
            // Every new marshal object is built with the current server taken from
            // ServerNodeParameters.
            return new MarshalEventConcreteType(ServerNodeParameters.Instance.CurrentServer);
        }

        protected override int GetId(EVENT_CONCRETE_TYPE dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(EVENT_CONCRETE_TYPE dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void BeforeRemove(EVENT_CONCRETE_TYPE dbEntity)
        {
            // Empties the row's SYSTEM_LOG collection before the row is removed, detaching the log
            // entries linked to this concrete type.
            dbEntity.SYSTEM_LOG.Clear();
        }

        protected override void Update(MarshalEventConcreteType mEntity, EVENT_CONCRETE_TYPE dbEntity, GarvolixVmsManager context)
        {
            mEntity.Id = dbEntity.ID;
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            // The subtype link is turned from its ID into its GUID here; the reverse Update turns
            // the GUID back into an ID by matching the GUID column.
            mEntity.EventSubtypeGuid = GetDbGuid<EVENT_SUBTYPE>(dbEntity.EVENT_SUBTYPE_ID, es => es.GUID);
            mEntity.Name = dbEntity.NAME;
            mEntity.MessageStringFormat = dbEntity.MESSAGE_STRING_FORMAT;
        }

        protected override void Update(EVENT_CONCRETE_TYPE dbEntity, MarshalEventConcreteType mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.EVENT_SUBTYPE_ID = GetDbId<EVENT_SUBTYPE>(mEntity.EventSubtypeGuid, es => es.ID, "GUID");
            dbEntity.NAME = mEntity.Name;
            dbEntity.MESSAGE_STRING_FORMAT = mEntity.MessageStringFormat;
        }
        #endregion
    }
}
