/*
 * Generic repository that maps database rows of type T to marshal objects E through the two
 * abstract Update overloads a subclass supplies. Reads check the per-E singleton cache first.
 * GetAll and GetByGuid also fill the entity-by-GUID entry and the two id/GUID mapping keys that
 * GetDbGuid and GetDbId read. Writes open a fresh GarvolixVmsManager context, save, refresh or
 * remove the entity entry, and then drop only the GetAll list key. Helpers cache arbitrary
 * function results and create Firebird connections and parameters for raw SQL.
 */
#region using

using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using FirebirdSql.Data.FirebirdClient;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.Repository.DataCaching;
using GARVOLIX.Repository.Interfaces.Utils;
using GARVOLIX.Repository.Linq;
using GARVOLIX.TaskServer.Core;

#endregion

namespace GARVOLIX.Repository
{
    public abstract class RepositoryBase<T, E> : IRepository<E> 
        where T : class, new()
        where E : class, IMarshalObject
    {
        /// <summary>
        /// KeyFindById is formatted with an int id and stores a GUID, while KeyFindByGuid is
        /// formatted with a GUID and stores the int id. For example, id 5 of ALARM_TEMPLATE gives
        /// "guid_5_type_ALARM_TEMPLATE".
        /// </summary>
        private const string KeyFindById = "guid_{0}_type_{1}";
        private const string KeyFindByGuid = "id_{0}_type_{1}";

        /// <summary>
        /// Guards only the construction of a connection in GetConnection.
        /// </summary>
        private readonly object _lockConnectionObject = new object();
        /// <summary>
        /// A static instance per E, so repositories with different T but the same E read and write
        /// the same entries.
        /// </summary>
        protected readonly IRepositoryCache<E> _repositoryCache = RepositoryCache<E>.Instance;

        protected abstract E CreateMarshalEntity();
        protected abstract int GetId(T dbEntity);
        protected abstract string GetGuid(T dbEntity);
        /// <summary>
        /// Copies a row into a marshal object; every read path uses it.
        /// </summary>
        protected abstract void Update(E mEntity, T dbEntity, GarvolixVmsManager context);
        /// <summary>
        /// Copies a marshal object into a row; only Create passes isCreating as true.
        /// </summary>
        protected abstract void Update(T dbEntity, E mEntity, GarvolixVmsManager context, bool isCreating = false);
        protected abstract void BeforeRemove(T dbEntity);

        public virtual string TableName => typeof (T).Name;

        public virtual List<E> GetAll()
        {
            List<E> resultList;
            // The key uses the runtime class name, so each subclass has its own GetAll list.
            var key = GetCacheKeyForAll();
            if (_repositoryCache.GetList(key, out resultList))
            {
                return resultList;
            }
            using (var db = GarvolixVmsManager.Get)
            {
                resultList = new List<E>();
                // Loads the whole table in one enumeration. Each row adds three entries: id to
                // GUID, GUID to id, and the object by GUID, so later GetByGuid, GetDbGuid and
                // GetDbId can hit the cache.
                foreach (var dbEntity in db.Set<T>())
                {
                    var entity = CreateMarshalEntity();
                    Update(entity, dbEntity, db);
                    resultList.Add(entity);
                    _repositoryCache.Put(string.Format(KeyFindById, GetId(dbEntity), typeof (T).Name), entity.Guid, false, false);
                    _repositoryCache.Put(string.Format(KeyFindByGuid, entity.Guid, typeof (T).Name), GetId(dbEntity), false, false);
                    _repositoryCache.Put(entity.Guid, entity, false);
                }

                // The list is cached even when the table is empty.
                _repositoryCache.Put(key, resultList, false);
                return resultList;
            }
        }

        public virtual void Create(E mEntity)
        {
            using (var db = GarvolixVmsManager.Get)
            {
                var dbEntity = new T();
                // The subclass fills the new row with isCreating true. After SaveChanges, whatever
                // GUID the row holds is parsed back into mEntity; Guid.Parse throws if it is null
                // or invalid.
                Update(dbEntity, mEntity, db, true);
                db.Set<T>().Add(dbEntity);
                db.SaveChanges();

                var guid = GetGuid(dbEntity);
                mEntity.Guid = System.Guid.Parse(guid);

                // The new object is cached with true as the last argument, where reads pass false;
                // the id/GUID mapping keys are not filled here.
                _repositoryCache.Put(mEntity.Guid, mEntity, true);
            }

            ClearGetAllCache();
        }

        public virtual void Update(E mEntity)
        {
            using (var db = GarvolixVmsManager.Get)
            {
                // Finds the row by the "GUID" column through LinqHelper. With no row the method
                // returns without saving or touching any cache key, including GetAll.
                var dbEntity = LinqHelper.FirstOrDefault(db.Set<T>(), p => p, mEntity.Guid, "GUID");

                if (dbEntity == null)
                {
                    return;
                }
                Update(dbEntity, mEntity, db);
                db.SaveChanges();
                _repositoryCache.Put(mEntity.Guid, mEntity, true);
            }

            // Only the GetAll list is dropped; lists cached by GetOrAddListToCache or by subclass
            // keys stay as they were.
            ClearGetAllCache();
        }

        public virtual void Delete(E mEntity)
        {
            using (var db = GarvolixVmsManager.Get)
            {
                var dbEntity = LinqHelper.FirstOrDefault(db.Set<T>(), p => p, mEntity.Guid, "GUID");
                if (dbEntity == null)
                {
                    return;
                }
                // BeforeRemove runs on the tracked row, so relation changes go into the same
                // SaveChanges as the delete.
                BeforeRemove(dbEntity);
                db.Set<T>().Remove(dbEntity);
                db.SaveChanges();
                // Only the entity entry is removed; the id/GUID mapping keys for this row remain
                // cached.
                _repositoryCache.Remove(mEntity.Guid);
            }

            ClearGetAllCache();
        }

        public virtual E GetByGuid(System.Guid guid)
        {
            E entity;
            if (_repositoryCache.Get(guid.ToString(), out entity, false))
            {
                return entity;
            }
            using (var db = GarvolixVmsManager.Get)
            {
                // Uses the overridable DbSetQueryable and GuidRecordDatabase, so a subclass can
                // shape the query or name a different GUID column.
                var dbEntity = LinqHelper.FirstOrDefault(DbSetQueryable(db), dbEnt => dbEnt, guid, GuidRecordDatabase);
                if (dbEntity == null)
                {
                    return null;
                }
                entity = CreateMarshalEntity();
                Update(entity, dbEntity, db);
                _repositoryCache.Put(string.Format(KeyFindById, GetId(dbEntity), typeof (T).Name), entity.Guid, false, false);
                _repositoryCache.Put(string.Format(KeyFindByGuid, entity.Guid, typeof(T).Name), GetId(dbEntity), false, false);
                _repositoryCache.Put(entity.Guid, entity, false);
                return entity;
            }
        }

        public virtual void ClearTable()
        {
            using (var db = GarvolixVmsManager.Get)
            {
                // Loads every row, runs BeforeRemove on each, and deletes them all in one
                // SaveChanges.
                var res = db.Set<T>().ToList();
                foreach (var ent in res)
                {
                    BeforeRemove(ent);
                    db.Set<T>().Remove(ent);
                }
                db.SaveChanges();
            }
            // Clear empties the whole cache instance, which is shared per E, not just this table's
            // keys.
            _repositoryCache.Clear();
        }

        public virtual void ClearGetAllCache()
        {
            _repositoryCache.Remove(GetCacheKeyForAll());
        }

        #region Внутренние методы

        protected virtual string GuidRecordDatabase => "GUID";

        protected virtual IQueryable<T> DbSetQueryable(GarvolixVmsManager context) => context.Set<T>();

        /// <summary>
        /// An id of 0 means no row, so Guid.Empty is returned without a query.
        /// </summary>
        protected virtual System.Guid GetDbGuid(int id)
        {
            if (id == 0)
            {
                return System.Guid.Empty;
            }
            return GetDbGuid<T>(id, GetGuid);
        }

        /// <summary>
        /// Guid.Empty maps to 0 without a query.
        /// </summary>
        protected virtual int GetDbId(System.Guid guid)
        {
            if (guid == System.Guid.Empty)
            {
                return 0;
            }
            return GetDbId<T>(guid, GetId);
        }

        protected virtual System.Guid GetDbGuid<TE>(int id, System.Func<TE, string> funcGetGuid) where TE : class, new()
        {
            if (id == 0)
            {
                return System.Guid.Empty;
            }
            System.Guid guid;
            // Keyed by the TE type name, so any repository that resolves the same TE and id shares
            // the entry.
            var key = string.Format(KeyFindById, id, typeof (TE).Name);

            if (_repositoryCache.Get(key, out guid, false))
            {
                return guid;
            }
            
            using (var db = GarvolixVmsManager.Get)
            {
                // Find looks up by primary key. A missing row returns Empty without caching, so
                // repeated misses query again; a row with a null or empty GUID caches Empty.
                var dbEntity = db.Set<TE>().Find(id);

                if (dbEntity == null)
                {
                    return System.Guid.Empty;
                }

                guid = System.Guid.Empty;
                var tempGuid = funcGetGuid.Invoke(dbEntity);
                if (!string.IsNullOrEmpty(tempGuid))
                {
                    guid = System.Guid.Parse(tempGuid);
                }
                _repositoryCache.Put(key, guid, false, false);
                return guid;
            }
        }

        /// <summary>
        /// A null id gives Empty; otherwise it delegates to the int overload.
        /// </summary>
        protected virtual System.Guid GetDbGuid<TE>(int? id, System.Func<TE, string> funcGetGuid) where TE : class, new()
        {
            if (id == null)
            {
                return System.Guid.Empty;
            }
            return GetDbGuid(id.Value, funcGetGuid);
        }

        protected virtual int GetDbId<TE>(System.Guid guid, System.Func<TE, int> funcGetId, string fieldName = "GUID") where TE : class, new()
        {
            if (guid == System.Guid.Empty)
            {
                return 0;
            }

            int id;
            var key = string.Format(KeyFindByGuid, guid, typeof (TE).Name);
            if (_repositoryCache.Get(key, out id, false))
            {
                return id;
            }

            using (var db = GarvolixVmsManager.Get)
            {
                // A miss caches 0, so unknown GUIDs are not requeried, unlike misses in GetDbGuid.
                id = 0;
                var dbEntity = LinqHelper.FirstOrDefault(db.Set<TE>(), dbEnt => dbEnt, guid, fieldName);
                if (dbEntity != null)
                {
                    id = funcGetId(dbEntity);
                }
                _repositoryCache.Put(key, id, false, false);
                return id;
            }
        }

        protected virtual int? GetDbIdNull<TE>(System.Guid guid, System.Func<TE, int?> funcGetId, string fieldName = "GUID") where TE : class, new()
        {
            // An empty GUID returns 0 here, not null.
            if (guid == System.Guid.Empty) return 0;

            int id;
            var key = string.Format(KeyFindByGuid, guid, typeof (TE).Name);
            if (_repositoryCache.Get(key, out id, false))
            {
                return id;
            }

            using (var db = GarvolixVmsManager.Get)
            {
                int? result = null;
                var dbEntity = LinqHelper.FirstOrDefault(db.Set<TE>(), dbEnt => dbEnt, guid, fieldName);
                if (dbEntity != null)
                {
                    result = funcGetId(dbEntity);
                }
                // Shares the key with GetDbId and stores a missing row as 0. For example, the
                // first call for an unknown GUID returns null, and a later call returns 0 from the
                // cache.
                _repositoryCache.Put(key, result ?? 0, false, false);
                return result;
            }
        }

        protected virtual E GetOrAddToCache(System.Func<E> func, params object[] paramKeys)
        {
            var classType = GetType();
            var methodName = func.Method.Name;
            // Null parameters are skipped and the rest joined with "_". For example, (3, null,
            // "x") and (3, "x") both give "_3_x".
            var keys = paramKeys.Where(p => p != null).Aggregate(string.Empty, (current, paramKey) => current + "_" + paramKey);
            // Uses the full type name from Type.ToString together with func.Method.Name, the
            // method the delegate wraps.
            var key = string.Format("GetOrAddToCache_{0}_{1}_{2}", classType, methodName, keys);

            E item;
            if (_repositoryCache.Get(key, out item, false))
            {
                return item;
            }
            item = func.Invoke();
            _repositoryCache.Put(key, item, false, false);
            return item;
        }

        protected virtual List<E> GetOrAddListToCache(System.Func<List<E>> func, params object[] paramKeys)
        {
            var classType = GetType().Name;
            var methodName = func.Method.Name;
            var keys = paramKeys.Where(p => p != null).Aggregate(string.Empty, (current, paramKey) => current + "_" + paramKey);
            // Same scheme as GetOrAddToCache but with the short class name and a list entry.
            var key = string.Format("GetOrAddListToCache_{0}_{1}_{2}", classType, methodName, keys);

            List<E> items;
            if (_repositoryCache.GetList(key, out items))
            {
                return items;
            }
            items = func.Invoke();
            _repositoryCache.Put(key, items, false);
            return items;
        }

        protected string GetCacheKeyForAll()
        {
            // For example, "AlarmTemplateRepository_GetAll".
            return string.Format("{0}_GetAll", GetType().Name);
        }

        public virtual IDbConnection GetConnection()
        {
            lock (_lockConnectionObject)
            {
                // Each call creates a new, unopened FbConnection from the node connection string;
                // the caller opens and disposes it.
                return new FbConnection(ServerNodeParameters.Instance.ConnectionString);
            }
        }

        public virtual void AddParameter(IDataParameterCollection collection, string name, object value)
        {
            // Wraps the name and value in an FbParameter and adds it to the given collection.
            collection.Add(new FbParameter(name, value));
        }

        #endregion
    }
}
