/*
 * Maps RTSP channel rows between the CHANNEL_RTSP database entity and the MarshalRtsp object, and
 * finds every RTSP row attached to a given channel GUID. FindByChannelGuid first checks the
 * repository cache under a key built from the GUID. On a miss it queries a context from
 * GarvolixVmsManager.Get and converts each row through the database-to-marshal Update overload. It
 * then stores the list in the cache. The other members override base-class hooks for creating
 * marshal objects, reading keys and mapping in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Repository.Interfaces.Devices;

namespace GARVOLIX.Repository.Devices
{
    public class RtspRepository : RepositoryBase<CHANNEL_RTSP, MarshalRtsp>, IRtspRepository
    {
        /// <summary>
        /// Поиск всех каналов реализующих RTSP устройств по ChannelGuid
        /// </summary>
        /// <param name="idChannel">GUID канала</param>
        public List<MarshalRtsp> FindByChannelGuid(Guid idChannel)
        {
            // Each channel gets its own cache entry, because the key is the fixed prefix plus the
            // Guid's default string form, which is lowercase with hyphens.
            var key = "RtspRepository_FindByChannelGuid_" + idChannel;
            List<MarshalRtsp> result;
            // On a cache hit the stored list is returned as it is, and the database is not
            // queried.
            if (_repositoryCache.GetList(key, out result))
            {
                return result;
            }

            result = new List<MarshalRtsp>();
            using (var context = GarvolixVmsManager.Get)
            {
                // GUIDs are stored as strings, so the parameter is converted once before the query
                // and compared as a string.
                var sIdChannel = idChannel.ToString();

                // Rows with no linked CHANNEL never match.
                var query = context.CHANNEL_RTSP.Where(rtsp => rtsp.CHANNEL != null && rtsp.CHANNEL.GUID == sIdChannel);

                foreach (var dbRtsp in query)
                {
                    var mRtsp = CreateMarshalEntity();
                    Update(mRtsp, dbRtsp, context);
                    result.Add(mRtsp);
                }
            }

            // The list is stored even when it is empty.
            _repositoryCache.Put(key, result);
            return result;
        }

        /// <summary>
        /// Создание mashal объекта
        /// </summary>
        protected override MarshalRtsp CreateMarshalEntity()
        {
            return new MarshalRtsp();
        }

        /// <summary>
        /// Получение Id о БД сущности
        /// </summary>
        protected override int GetId(CHANNEL_RTSP dbEntity)
        {
            return dbEntity.ID;
        }

        /// <summary>
        /// Получение Guid у БД сущности
        /// </summary>
        protected override string GetGuid(CHANNEL_RTSP dbEntity)
        {
            return dbEntity.GUID;
        }

        /// <summary>
        /// Действия перед удалением
        /// </summary>
        protected override void BeforeRemove(CHANNEL_RTSP dbEntity)
        {
        }

        /// <summary>
        /// Маппинг на Marshal сущность
        /// </summary>
        protected override void Update(MarshalRtsp mEntity, CHANNEL_RTSP dbEntity, GarvolixVmsManager context)
        {
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            // A row without a channel maps to Guid.Empty. Guid.Parse throws FormatException if a
            // stored GUID string is malformed.
            mEntity.ChannelGuid = (dbEntity.CHANNEL != null) ? Guid.Parse(dbEntity.CHANNEL.GUID) : Guid.Empty;
            mEntity.Link = dbEntity.LINK;
            mEntity.Number = dbEntity.NUMBER;
        }

        /// <summary>
        /// Маппинг на БД сущность
        /// </summary>
        protected override void Update(CHANNEL_RTSP dbEntity, MarshalRtsp mEntity, GarvolixVmsManager context, 
            bool isCreating = false)
        {
            // When creating, ID is set to 0. Otherwise the existing row's id is looked up by the
            // marshal Guid.
            dbEntity.ID = (isCreating) ? 0 : GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            // The channel's numeric id is found by matching the CHANNEL GUID column against
            // ChannelGuid, and the lambda picks the ID.
            dbEntity.ID_CHANNEL = GetDbId<CHANNEL>(mEntity.ChannelGuid, (channel) => channel.ID, "GUID");
            // A null Link is stored as an empty string.
            dbEntity.LINK = mEntity.Link ?? string.Empty;
            dbEntity.NUMBER = mEntity.Number;
        }
    }
}
