/*
 * Reads CONFIG_CLIENT rows by IP address or by the GUID of their linked system, and maps them both
 * ways between the database entity and MarshalConfigClient. The IsExist and GetByIp lookups first
 * check _repositoryCache under a key built from the class name, method name and argument. On a
 * miss they open a GarvolixVmsManager context, query, map through the first Update overload and
 * store the result. The two Update overloads convert entities in each direction, and BeforeRemove
 * empties related collections before a row is removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.Repository.Interfaces.Configs;
using GARVOLIX.Repository.Interfaces.Utils;

namespace GARVOLIX.Repository.Configs
{
    public class ConfigClientRepository : RepositoryBase<CONFIG_CLIENT, MarshalConfigClient>, IConfigClientRepository
    {
        /// <summary>
        /// Case-insensitive existence check on an IP. The true or false answer is cached under the
        /// raw ip text, so "fe80::1" and "FE80::1" get separate cache entries even though both
        /// match the same row.
        /// </summary>
        public bool IsExist(string ip)
        {
            var cacheName = $"{nameof(ConfigClientRepository)}_{nameof(IsExist)}_{ip}";

            if (_repositoryCache.Get(cacheName, out bool value))
            {
                return value;
            }

            using (var context = GarvolixVmsManager.Get)
            {
                // ToUpper on both sides makes the match ignore case. FirstOrDefault gives null
                // when nothing matches, and the comparison turns that null into false.
                var dbResult = context.CONFIG_CLIENT.FirstOrDefault(cl => cl.IP.ToUpper() == ip.ToUpper()) != null;

                _repositoryCache.Put(cacheName, dbResult, false);

                return dbResult;
            }
        }

        /// <summary>
        /// Returns the mapped client for an IP, or null when no row matches. A null miss is also
        /// put into the cache under the same key.
        /// </summary>
        public MarshalConfigClient GetByIp(string ip)
        {
            var cacheName = $"{nameof(ConfigClientRepository)}_{nameof(GetByIp)}_{ip}";

            if (_repositoryCache.Get(cacheName, out MarshalConfigClient config))
            {
                return config;
            }

            using (var context = GarvolixVmsManager.Get)
            {
                var dbEntity = context.CONFIG_CLIENT.FirstOrDefault(cl => cl.IP.ToUpper() == ip.ToUpper());

                MarshalConfigClient result = null;

                if (dbEntity != null)
                {
                    var mEntity = CreateMarshalEntity();

                    // Mapping happens inside the using block, while the context passed to Update
                    // is still open.
                    Update(mEntity, dbEntity, context);
                    result = mEntity;
                }

                _repositoryCache.Put(cacheName, result, false);

                return result;
            }
        }

        /// <summary>
        /// Lists the clients whose linked CONFIG_SYSTEM has the given GUID, or an empty list when
        /// none match. The GUID is compared as Guid.ToString() text (lowercase, with hyphens) with
        /// no case folding, so only rows stored in that form match.
        /// </summary>
        public List<MarshalConfigClient> GetByConfigSystem(Guid guid)
        {
            var cacheName = $"{nameof(ConfigClientRepository)}_{nameof(GetByConfigSystem)}_{guid}";

            if (_repositoryCache.GetList(cacheName, out List<MarshalConfigClient> list))
            {
                return list;
            }

            using (var context = GarvolixVmsManager.Get)
            {
                var sGuidConfigSustem = guid.ToString();

                var entities = new List<MarshalConfigClient>();

                // The null check drops clients with no linked system before their system GUID is
                // read.
                foreach (var cl in context.CONFIG_CLIENT.Where(cl => cl.CONFIG_SYSTEM != null && cl.CONFIG_SYSTEM.GUID == sGuidConfigSustem))
                {
                    var mEntity = CreateMarshalEntity();

                    Update(mEntity, cl, context);
                    entities.Add(mEntity);
                }
                return entities;
            }
        }

        #region Implementation of RepositoryBase<CONFIG_CLIENT,MarshalConfigClient>

        protected override MarshalConfigClient CreateMarshalEntity()
        {
            return new MarshalConfigClient();
        }

        protected override int GetId(CONFIG_CLIENT dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(CONFIG_CLIENT dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(MarshalConfigClient mEntity, CONFIG_CLIENT dbEntity, GarvolixVmsManager context)
        {
            // Guid.Parse throws FormatException if the stored GUID text is malformed. The system
            // GUID is obtained by passing CONFIG_SYSTEM_ID and a selector for the system's GUID to
            // GetDbGuid.
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.ConfigSystemGuid = GetDbGuid(dbEntity.CONFIG_SYSTEM_ID, (CONFIG_SYSTEM system) => system.GUID);
            mEntity.IP = dbEntity.IP;
        }

        protected override void Update(CONFIG_CLIENT dbEntity, MarshalConfigClient mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // ID comes from GetDbId on the marshal GUID, and the GUID is written back in
            // Guid.ToString() form. The system foreign key comes from GetDbId on ConfigSystemGuid,
            // with a selector for the system's ID and "GUID" passed in.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.IP = mEntity.IP;
            dbEntity.CONFIG_SYSTEM_ID = GetDbId(mEntity.ConfigSystemGuid, (CONFIG_SYSTEM system) => system.ID, "GUID");
        }

        /// <summary>
        /// Empties the client's six related collections, so the entity holds no links to them when
        /// it is removed.
        /// </summary>
        protected override void BeforeRemove(CONFIG_CLIENT dbEntity)
        {
            dbEntity.ALARM_TRIGGER_ALARM_CHANNEL.Clear();
            dbEntity.ALARM_TRIGGER_ALARM_EVENT.Clear();
            dbEntity.ALARM_TRIGGER_OPEN_WINDOW.Clear();
            dbEntity.CONFIG_USER_WINDOW.Clear();
            dbEntity.AUTOLOGIN_CLIENT.Clear();
            dbEntity.ALARM_TRIGGER_SOUND.Clear();
        }

        #endregion
    }
}
