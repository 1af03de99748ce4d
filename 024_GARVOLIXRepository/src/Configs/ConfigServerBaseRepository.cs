/*
 * Shared base for config repositories that look up one row per server config. GetByServerConfig
 * caches the mapped result under the entity type name and server GUID. On a miss it asks the
 * subclass's GetByServerConfigInternal for the row, then maps it with Update while the context is
 * still open.
 */
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.Repository.Interfaces.Configs;
using System;

namespace GARVOLIX.Repository.Configs
{
    public abstract class ConfigServerBaseRepository<T, E> : RepositoryBase<T, E>, IConfigBaseRepository<E>
        where T : class, new()
        where E : class, IMarshalObject
    {
        /// <summary>
        /// Receives the server GUID as Guid.ToString() text and returns the matching row or null.
        /// </summary>
        protected abstract T GetByServerConfigInternal(GarvolixVmsManager context, string guidServerConfig);

        public E GetByServerConfig(Guid guidServerConfig)
        {
            var cacheName = $"{typeof(T).Name}_{nameof(GetByServerConfig)}_{guidServerConfig}";

            if (_repositoryCache.Get(cacheName, out E value, false))
            {
                return value;
            }

            using (var context = GarvolixVmsManager.Get)
            {
                var dbEntity = GetByServerConfigInternal(context, guidServerConfig.ToString());

                // A missing row returns null without putting anything under this method's key.
                if (dbEntity == null)
                {
                    return default(E);
                }

                var mEntity = CreateMarshalEntity();

                Update(mEntity, dbEntity, context);

                _repositoryCache.Put(cacheName, mEntity, false, false);

                return mEntity;
            }
        }
    }
}
