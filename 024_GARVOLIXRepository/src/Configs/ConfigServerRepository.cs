/*
 * Reads and writes server configuration rows of CONFIG_SERVER as MarshalConfigServer objects,
 * filling in the overrides that RepositoryBase declares. Each query method builds a cache key from
 * a constant prefix plus its argument and returns the cached value on a hit. On a miss it opens a
 * GarvolixVmsManager context, maps rows through the database-to-marshal Update, and stores the
 * result in the cache before returning it. The reverse Update turns a marshal object back into a
 * row. ClearGetAllCache drops the cached query results by their prefixes so they are rebuilt on
 * the next call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.Repository.Interfaces.Configs;

namespace GARVOLIX.Repository.Configs
{
	/// <summary>
	/// Класс для работы с конфигурацией Сервера
	/// </summary>
	public class ConfigServerRepository : RepositoryBase<CONFIG_SERVER, MarshalConfigServer>, IConfigServerRepository
	{
		#region Constants

        /// <summary>
        /// Key prefixes for the cached query results. Each query appends its argument, so every
        /// server id, system guid or server guid gets its own entry. GetAllWithDevice takes no
        /// argument and uses its key as is.
        /// </summary>
        private const string GetByServerIdKey = "ConfigServerRepository_GetByServerId_";
        private const string GetByConfigSystemKey = "ConfigServerRepository_GetByConfigSystem_";
        private const string IsExistKey = "ConfigServerRepository_IsExist_";
        private const string GetAllWithDeviceKey = "ConfigServerRepository_GetAllWithDevice";

	    #endregion

		#region Запрос конфигураций

        public MarshalConfigServer	GetByServerId		(string serverId)
		{
            // Example: serverId "srv1" gives the key "ConfigServerRepository_GetByServerId_srv1".
            var marshalKey = String.Concat(GetByServerIdKey, serverId);
            MarshalConfigServer marshal;

            if (_repositoryCache.Get(marshalKey, out marshal))
                return  marshal;

            using (var dbContext    = GarvolixVmsManager.Get)
            {
                // SERVER_ID is matched exactly; if several rows share it, FirstOrDefault returns
                // whichever the database yields first.
                var dbEntity        = dbContext.CONFIG_SERVER.FirstOrDefault(cs => cs.SERVER_ID == serverId);

                MarshalConfigServer result  = null;
                if (dbEntity != null)
                {
                    result              = CreateMarshalEntity();
                    Update(result, dbEntity, dbContext);
                }

                // The result is stored even when no row matched and it is null.
                _repositoryCache.Put(marshalKey, result);
                return result;
            }
		}

        public List<MarshalConfigServer> GetByConfigSystem(Guid guidConfigSystem)
        {
            var marshalKey = String.Concat(GetByConfigSystemKey, guidConfigSystem);
            List<MarshalConfigServer> marshalServers;

            if (_repositoryCache.GetList(marshalKey, out marshalServers))
                return marshalServers;

            using (var ctx = GarvolixVmsManager.Get)
            {
                var marshallArray = new List<MarshalConfigServer>();
                // The guid is compared as a string in the default hyphenated form of
                // Guid.ToString, the same form the reverse Update writes into GUID.
                var sGuidConfigSystem = guidConfigSystem.ToString();
                // Servers with no linked system are excluded by the null check before its GUID is
                // read.
                var dbConfigArray = ctx.CONFIG_SERVER
                    .Where(cs => cs.CONFIG_SYSTEM != null && cs.CONFIG_SYSTEM.GUID == sGuidConfigSystem);

                foreach (var dbConfig in dbConfigArray)
                {
                    var marshalServer = CreateMarshalEntity();
                    Update(marshalServer, dbConfig, ctx);
                    marshallArray.Add(marshalServer);
                }

                // An empty list is cached as well when no server belongs to the system.
                _repositoryCache.Put(marshalKey, marshallArray);
                return marshallArray;
            }
        }

        public bool IsExist(Guid guid)
        {
            var marshalKey = String.Concat(IsExistKey, guid);
            bool isExist;

            if (_repositoryCache.Get(marshalKey, out isExist))
                return isExist;

            using (var ctx = GarvolixVmsManager.Get)
            {
                var sGuidConfigServer = guid.ToString();
                // Any answers with a single existence query, without loading or mapping the row.
                var result = ctx.CONFIG_SERVER.Any(cs => cs.GUID == sGuidConfigServer);
                _repositoryCache.Put(marshalKey, result);

                return result;
            }
        }

        public List<MarshalConfigServer> GetAllWithDevice()
        {
            var marshalKey = GetAllWithDeviceKey;
            List<MarshalConfigServer> marshalServers;

            if (_repositoryCache.Get(marshalKey, out marshalServers))
                return marshalServers;

            using (var ctx = GarvolixVmsManager.Get)
            {
                var marshallArray = new List<MarshalConfigServer>();
                // Only servers with at least one linked device are kept, and ToList loads them all
                // before mapping begins.
                var dbConfigArray = ctx.CONFIG_SERVER.Where(cs => cs.DEVICE.Any()).ToList();

                foreach (var dbConfig in dbConfigArray)
                {
                    var marshalServer = CreateMarshalEntity();
                    Update(marshalServer, dbConfig, ctx);
                    marshallArray.Add(marshalServer);
                }

                _repositoryCache.Put(marshalKey, marshallArray);
                return marshallArray;
            }
        }

	    #endregion

        #region Realisation RepositoryBase

        protected override MarshalConfigServer CreateMarshalEntity()
        {
            return new MarshalConfigServer();
        }

        protected override int GetId(CONFIG_SERVER dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(CONFIG_SERVER dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(MarshalConfigServer mEntity, CONFIG_SERVER dbEntity, GarvolixVmsManager context)
        {
            // Guid.Parse throws FormatException if the stored GUID is not a valid guid string.
            mEntity.Guid            = Guid.Parse(dbEntity.GUID);
            // The row holds only the system's integer id; the base helper turns it into that
            // system's guid.
            mEntity.ConfigSystemGuid = GetDbGuid<CONFIG_SYSTEM>(dbEntity.CONFIG_SYSTEM_ID, config => config.GUID);

            mEntity.Protocol        = dbEntity.PROTOCOL;
            mEntity.IP              = dbEntity.IP;
            // The port is narrowed to ushort, so the stored value must lie in 0 to 65535 to come
            // through unchanged.
            mEntity.Port            = (ushort) dbEntity.PORT;
            mEntity.ServerId        = dbEntity.SERVER_ID;
            mEntity.DisplayName     = dbEntity.DISPLAY_NAME;
        }

        protected override void Update(CONFIG_SERVER dbEntity, MarshalConfigServer mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // The integer key is derived from the marshal guid through the base class, so the guid
            // decides which row is written.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            // This mirrors the mapping above in reverse: the system guid is resolved to its
            // integer id by looking up CONFIG_SYSTEM on its GUID column.
            dbEntity.CONFIG_SYSTEM_ID = GetDbId<CONFIG_SYSTEM>(mEntity.ConfigSystemGuid, config => config.ID, "GUID");

            dbEntity.PROTOCOL = mEntity.Protocol;
            dbEntity.IP = mEntity.IP;
            dbEntity.PORT = mEntity.Port;
            dbEntity.SERVER_ID = mEntity.ServerId;
            dbEntity.DISPLAY_NAME = mEntity.DisplayName;
        }

        /// <summary>
        /// Empties the server's integration, retranslator, device, autologin client and archive
        /// settings collections, detaching those links from the row.
        /// </summary>
        protected override void BeforeRemove(CONFIG_SERVER dbEntity)
        {
            dbEntity.CONFIG_INTEGRATION.Clear();
            dbEntity.CONFIG_RETRANSLATOR.Clear();
            dbEntity.DEVICE.Clear();
            dbEntity.AUTOLOGIN_CLIENT.Clear();
            dbEntity.ARCHIVE_SETTINGS.Clear();
        }

        #endregion

        /// <summary>
        /// Besides the base entries, this removes every cached query of this class by its key
        /// prefix. A call after a change then reads the database again instead of returning old
        /// results.
        /// </summary>
        public override void ClearGetAllCache()
        {
            base.ClearGetAllCache();
            _repositoryCache.RemoveByContainsKey(GetByServerIdKey);
            _repositoryCache.RemoveByContainsKey(GetByConfigSystemKey);
            _repositoryCache.RemoveByContainsKey(IsExistKey);
            _repositoryCache.RemoveByContainsKey(GetAllWithDeviceKey);
        }
	}
}
