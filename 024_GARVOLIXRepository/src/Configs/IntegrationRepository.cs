/*
 * Maps CONFIG_INTEGRATION rows, which hold TCP and HTTP port settings for a server config, to and
 * from MarshalConfigIntegration. The base GetByServerConfig calls GetByServerConfigInternal to
 * find the row, which keeps its own cache of the raw entity keyed by server GUID. It then calls
 * the first Update overload to build the marshal object. The second overload writes a marshal
 * object back into a row, and BeforeRemove needs no cleanup here.
 */
using System;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.Repository.Interfaces.Configs;

namespace GARVOLIX.Repository.Configs
{
    public class IntegrationRepository : ConfigServerBaseRepository<CONFIG_INTEGRATION, MarshalConfigIntegration>, IConfigIntegrationRepository
    {
        /// <summary>
        /// Finds the integration row whose linked server has this GUID. Both sides are upper-cased,
        /// so a stored GUID matches whatever its case. The entity, or null, is cached under a key
        /// separate from the base class's key.
        /// </summary>
        protected override CONFIG_INTEGRATION GetByServerConfigInternal(GarvolixVmsManager context, string guidServerConfig)
        {
            // string.Format receives a key that is already built. A GUID string has no braces, so
            // it comes back unchanged.
            var cacheName = string.Format($"{nameof(IntegrationRepository)}_{nameof(GetByServerConfigInternal)}_{guidServerConfig}");

            if (_repositoryCache.Get(cacheName, out CONFIG_INTEGRATION value, false))
            {
                return value;
            }

            var result = context.CONFIG_INTEGRATION.FirstOrDefault(ic => ic.CONFIG_SERVER != null && ic.CONFIG_SERVER.GUID.ToUpper() == guidServerConfig.ToUpper());

            _repositoryCache.Put(cacheName, result, false);

            return result;
        }

        #region Implementation of RepositoryBase<CONFIG_INTEGRATION,MarshalConfigIntegration>

        protected override MarshalConfigIntegration CreateMarshalEntity()
        {
            return new MarshalConfigIntegration();
        }

        protected override int GetId(CONFIG_INTEGRATION dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(CONFIG_INTEGRATION dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(MarshalConfigIntegration mEntity, CONFIG_INTEGRATION dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.ConfigServerGuid = GetDbGuid(dbEntity.CONFIG_SERVER_ID, (CONFIG_SERVER config) => config.GUID);
            // Ports are read from the database and cast to ushort. In an unchecked context only
            // the low 16 bits remain, so 70000 would read as 4464.
            mEntity.TcpPort = (ushort)dbEntity.TCP_PORT;
            // Flags are stored as short 1 or 0, and only 1 reads as true, so a stored 2 would read
            // as false.
            mEntity.TcpIsEnabled = dbEntity.TCP_IS_ENABLE == 1;
            mEntity.HttpPort = (ushort)dbEntity.HTTP_PORT;
            mEntity.HttpIsEnabled = dbEntity.HTTP_IS_ENABLE == 1;
        }

        protected override void Update(CONFIG_INTEGRATION dbEntity, MarshalConfigIntegration mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // Reverse mapping: ID comes from GetDbId on the marshal GUID, the server foreign key
            // comes from ConfigServerGuid, and each bool flag becomes 1 or 0.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.CONFIG_SERVER_ID = GetDbId(mEntity.ConfigServerGuid, (CONFIG_SERVER config) => config.ID, "GUID");
            dbEntity.TCP_PORT = (int)mEntity.TcpPort;
            dbEntity.TCP_IS_ENABLE = (short)(mEntity.TcpIsEnabled ? 1 : 0);
            dbEntity.HTTP_PORT = (int)mEntity.HttpPort;
            dbEntity.HTTP_IS_ENABLE = (short)(mEntity.HttpIsEnabled ? 1 : 0);
        }

        /// <summary>
        /// Nothing to detach before an integration row is removed.
        /// </summary>
        protected override void BeforeRemove(CONFIG_INTEGRATION dbEntity)
        {
            
        }

        #endregion
    }
}
