/*
 * Maps CONFIG_SYSTEM rows to MarshalConfigSystem objects for RepositoryBase and adds a cached,
 * case-insensitive lookup by name. The two mappings carry only the guid and name. Every marshal
 * object is built with the current server node.
 */
using System;
using System.Linq;

using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.Repository.Interfaces.Configs;
using GARVOLIX.TaskServer.Core;

namespace GARVOLIX.Repository.Configs
{
	/// <summary>
	/// Класс для работы с конфигурацией Системы
	/// </summary>
	public class ConfigSystemRepository : RepositoryBase<CONFIG_SYSTEM, MarshalConfigSystem>, IConfigSystemRepository
	{
		#region Запрос конфигураций

		public MarshalConfigSystem GetByName(string configSystemName)
		{
            // The key keeps the name as passed, so "Main" and "MAIN" get separate cache entries
            // even though both find the same row.
            var marshalKey = String.Format("ConfigSystemRepository_GetByName_{0}", configSystemName);
		    MarshalConfigSystem marshal;

            if (_repositoryCache.Get(marshalKey, out marshal))
                return marshal;

            using (var dbContext = GarvolixVmsManager.Get)
            {
                // Both sides are upper-cased, so the name matches regardless of case.
                var dbEntity = dbContext
                        .CONFIG_SYSTEM
                        .FirstOrDefault(
                            dbEnt => dbEnt.NAME.ToUpper() == configSystemName.ToUpper()
                        );

				if (dbEntity == null)
                {
                    // The cache keeps no null, so a miss is looked up again next time, and Create
                    // and Update reset the cache, so a new or renamed system is found by its name.
                    _repositoryCache.Put(marshalKey, null);
                    return null;
                }

				var result = CreateMarshalEntity();
				Update(result, dbEntity, dbContext);

                _repositoryCache.Put(marshalKey, result);
                return result;
            }
		}
		#endregion

		#region Realisation RepositoryBase

        protected override MarshalConfigSystem CreateMarshalEntity()
        {
            // Each object is built with the current server taken from the ServerNodeParameters
            // singleton.
            return new MarshalConfigSystem(ServerNodeParameters.Instance.CurrentServer);
        }

        protected override int GetId(CONFIG_SYSTEM dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(CONFIG_SYSTEM dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(MarshalConfigSystem mEntity, CONFIG_SYSTEM dbEntity, GarvolixVmsManager context)
        {
            // Guid.Parse throws FormatException if the stored GUID is not a valid guid string.
            mEntity.Guid            = Guid.Parse(dbEntity.GUID);
            mEntity.Name            = dbEntity.NAME;

        }

        protected override void Update(CONFIG_SYSTEM dbEntity, MarshalConfigSystem mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // The integer key comes from the guid through the base class. The guid is written in
            // the default hyphenated form, which is the form ConfigServerRepository compares
            // against.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.NAME = mEntity.Name;
        }

        /// <summary>
        /// Empties the system's client and server configuration collections, detaching them from
        /// the row.
        /// </summary>
        protected override void BeforeRemove(CONFIG_SYSTEM dbEntity)
        {
            dbEntity.CONFIG_CLIENT.Clear();
            dbEntity.CONFIG_SERVER.Clear();
        }

		#endregion
	}
}
