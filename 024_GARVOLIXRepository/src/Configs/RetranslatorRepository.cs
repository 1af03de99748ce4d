/*
 * Maps CONFIG_RETRANSLATOR rows to and from MarshalConfigRetranslator; each row holds a protocol,
 * a port and a lowest and highest UDP multicast address for a server config. Lookup follows the
 * integration path: ConfigServerBaseRepository.GetByServerConfig asks GetByServerConfigInternal
 * for the row, which caches the raw entity, and then maps it with the first Update overload. The
 * protocol and both addresses are copied unchanged in both directions.
 */
using System;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.Repository.Interfaces.Configs;

namespace GARVOLIX.Repository.Configs
{
    public class RetranslatorRepository : ConfigServerBaseRepository<CONFIG_RETRANSLATOR, MarshalConfigRetranslator>, IConfigRetranslatorRepository
    {
        /// <summary>
        /// Upper-casing both sides lets a server GUID stored in any case match the lowercase
        /// Guid.ToString() text. The null check skips rows with no linked server.
        /// </summary>
        protected override CONFIG_RETRANSLATOR GetByServerConfigInternal(GarvolixVmsManager context, string guidServerConfig)
        {
            var cacheName = $"{nameof(RetranslatorRepository)}_{nameof(GetByServerConfigInternal)}_{guidServerConfig}";

            if (_repositoryCache.Get(cacheName, out CONFIG_RETRANSLATOR value, false))
            {
                return value;
            }

            var result = context.CONFIG_RETRANSLATOR.FirstOrDefault(rc => rc.CONFIG_SERVER != null && rc.CONFIG_SERVER.GUID.ToUpper() == guidServerConfig.ToUpper());

            // A null result is cached too, under this class's own key.
            _repositoryCache.Put(cacheName, result, false);

            return result;
        }

        #region Implementation of RepositoryBase<CONFIG_RETRANSLATOR,MarshalConfigRetranslator>

        protected override MarshalConfigRetranslator CreateMarshalEntity()
        {
            return new MarshalConfigRetranslator();
        }

        protected override int GetId(CONFIG_RETRANSLATOR dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(CONFIG_RETRANSLATOR dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(MarshalConfigRetranslator mEntity, CONFIG_RETRANSLATOR dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.ConfigServerGuid = GetDbGuid(dbEntity.CONFIG_SERVER_ID, (CONFIG_SERVER config) => config.GUID);
            mEntity.Protocol = dbEntity.PROTOCOL;
            // The stored port is cast to ushort. In an unchecked context, values above 65535 wrap,
            // so 65536 would read as 0.
            mEntity.Port = (ushort)dbEntity.PORT;
            mEntity.LowestUdpMulticastAddress = dbEntity.LOWESTUDPMULTICASTADDRESS;
            mEntity.HighestUdpMulticastAddress = dbEntity.HIGHESTUDPMULTICASTADDRESS;
        }

        protected override void Update(CONFIG_RETRANSLATOR dbEntity, MarshalConfigRetranslator mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // ID is resolved from the marshal GUID through GetDbId, and the server foreign key
            // from ConfigServerGuid using a selector for the server's ID.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.CONFIG_SERVER_ID = GetDbId(mEntity.ConfigServerGuid, (CONFIG_SERVER config) => config.ID, "GUID");
            dbEntity.PROTOCOL = mEntity.Protocol;
            // No cast is needed here, because ushort converts implicitly to the column's numeric
            // type and every value from 0 to 65535 fits.
            dbEntity.PORT = mEntity.Port;
            dbEntity.LOWESTUDPMULTICASTADDRESS = mEntity.LowestUdpMulticastAddress;
            dbEntity.HIGHESTUDPMULTICASTADDRESS = mEntity.HighestUdpMulticastAddress;
        }

        /// <summary>
        /// Nothing to detach before a retranslator row is removed.
        /// </summary>
        protected override void BeforeRemove(CONFIG_RETRANSLATOR dbEntity)
        {
            
        }

        #endregion
    }
}
