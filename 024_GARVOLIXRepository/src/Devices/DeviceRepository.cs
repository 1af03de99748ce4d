/*
 * Maps DEVICE rows to MarshalDevice objects and back, and answers device lookups by guid, by ip
 * and port, by domain name and by config server guid. Each lookup first builds a string key and
 * asks the shared _repositoryCache. On a miss it opens a context from GarvolixVmsManager.Get and
 * queries DEVICE. Matching rows are turned into fresh entities from CreateMarshalEntity through
 * the row-to-marshal Update, and most methods then store the answer under that key. Create and
 * BeforeRemove call DropCacheItems, which rebuilds the same keys from the device's own fields and
 * removes them, so later lookups reach the database again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;

using GARVOLIX.Data;
using GARVOLIX.MarshalObjects.Marshal.Device;

using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.Repository.Interfaces.Devices;

namespace GARVOLIX.Repository.Devices
{
    public class DeviceRepository : RepositoryBase<DEVICE, MarshalDevice>, IDeviceRepository
    {
        public MarshalDevice GetDeviceByGuid(Guid guid)
        {
            // Concatenating a Guid uses its default text form, lowercase with hyphens, so the key
            // is this prefix followed by 36 characters; DropCacheItems rebuilds exactly this key
            // from the entity guid.
            string cacheId = String.Concat("DeviceRepository_GetDeviceByGuid_", guid);
            MarshalDevice cachedDevice;
            if (_repositoryCache.Get(cacheId, out cachedDevice))
            {
                return cachedDevice;
            }
            using (var context = GarvolixVmsManager.Get)
            {
                // Both sides are uppercased, so this match ignores case, unlike the other lookups
                // here, which compare the lowercase Guid.ToString() text exactly.
                var strGuid = guid.ToString().ToUpper();
                var dbDevice = context.DEVICE.FirstOrDefault(d => d.GUID.ToUpper() == strGuid);
                // A missing device returns null before Put, so a miss is not cached and the next
                // call queries the database again.
                if (dbDevice == null) return null;
                var result = CreateMarshalEntity();
                Update(result, dbDevice, context);
                _repositoryCache.Put(cacheId, result);
                return result;
            }
        }

        /// <summary> Получить список устройств с такими же ip и port </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public List<MarshalDevice> GetDevices(string ip, int port)
        {
            var cacheId = "DeviceRepository_GetDevices_ip_" + ip + "_port_" + port;
            List<MarshalDevice> cachedDeviceList;
            // Reads with GetList; this method itself does not call Put on this key.
            if (_repositoryCache.GetList(cacheId, out cachedDeviceList))
            {
                return cachedDeviceList;
            }
            List<MarshalDevice> result = new List<MarshalDevice>();
            
            using (var context = GarvolixVmsManager.Get)
            {
            // Each matching row becomes its own marshal entity; no match yields an empty list
            // rather than null.
            foreach (var device in context.DEVICE.Where(d => d.IP == ip && d.PORT == port))
            {
                var resDevice = CreateMarshalEntity();
                Update(resDevice, device, context);
                result.Add(resDevice);
            }
            }
            return result;
        }

        /// <summary> Возвращает признак существования устройства на узле </summary>
        /// <param name="serverGuid"></param>
        /// <returns></returns>
        public bool HasForServer(Guid serverGuid)
        {
            // No separator follows the prefix, so for Guid.Empty the key is
            // DeviceRepository_serverGuid00000000-0000-0000-0000-000000000000.
            var cacheId = "DeviceRepository_serverGuid" + serverGuid;

            bool exists;
            // Both true and false are cached, so a cached false stays until DropCacheItems removes
            // this key, for example when Create adds a device on that server.
            if (_repositoryCache.Get<bool>(cacheId, out exists))
            {
                return exists;
            }

            using (var context = GarvolixVmsManager.Get)
            {
                var sServerGuid = serverGuid.ToString();
                // The null check keeps devices without a config server out; GUID is compared with
                // the lowercase hyphenated text of serverGuid.
                exists = context.DEVICE.Any(d => d.CONFIG_SERVER != null && d.CONFIG_SERVER.GUID == sServerGuid);
                _repositoryCache.Put(cacheId, exists);
            }
            return exists;
        }

        /// <summary> Возвращает guid серверов, к которым привязаны устройства </summary>
        /// <returns></returns>
        public List<Guid> GetServersGuids()
        {
            // The key has no parameters, so DropCacheItems removes it whenever any device is
            // created or removed.
            var cacheId = "DeviceRepository_GetServersGuids";

            List<Guid> guids;
            if (_repositoryCache.Get(cacheId, out guids))
            {
                return guids;
            }
            using (var context = GarvolixVmsManager.Get)
            {
                // Distinct runs in the query over the GUID strings, and ToList materialises them
                // so Guid.Parse runs in memory, since LINQ to Entities cannot translate it; a GUID
                // text that is not a valid guid makes Guid.Parse throw FormatException.
                var result = context.DEVICE.Where(dev => (dev.CONFIG_SERVER != null)).Select(dev => dev.CONFIG_SERVER.GUID).Distinct().ToList().Select(Guid.Parse).ToList();
                _repositoryCache.Put(cacheId, result);
                return result;
            }
        }

        /// <summary> Получает устройства, принадлежащие конкретному узлу </summary>
        /// <param name="serverGuid"> Узел по которому ищем </param>
        public List<MarshalDevice> GetByServerGuid(Guid serverGuid)
        {
            var cacheId = "DeviceRepository_GetByServerGuid_" + serverGuid;
            List<MarshalDevice> cachedDeviceList;
            if (_repositoryCache.GetList(cacheId, out cachedDeviceList))
            {
                return cachedDeviceList;
            }
            List<MarshalDevice> result = new List<MarshalDevice>();
            using (var context = GarvolixVmsManager.Get)
            {
                var strGuid = serverGuid.ToString();
                // Only devices linked to a config server whose GUID text equals the lowercase form
                // of serverGuid are returned.
                foreach (var dbDevice in context.DEVICE.Where(d => d.CONFIG_SERVER != null && d.CONFIG_SERVER.GUID == strGuid))
                {
                    var mDevice = CreateMarshalEntity();
                    Update(mDevice, dbDevice, context);
                    result.Add(mDevice);
                }
            }
            // The list is stored even when empty, so a server with no devices is answered from the
            // cache until this key is dropped.
            _repositoryCache.Put(cacheId, result);
            return result;
        }

        /// <summary> Отдать устройство на заданном порту с заданным ip </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public MarshalDevice GetDevice(string ip, int port, Guid guidNode)
        {
            var cacheId = "DeviceRepository_GetDevice_ip_" + ip + "_port_" + port + "_guidNode_" + guidNode;

            MarshalDevice cachedDevice;
            if (_repositoryCache.Get(cacheId, out cachedDevice))
            {
                return cachedDevice;
            }
            using (var context = GarvolixVmsManager.Get)
            {
                var strGuidNode = guidNode.ToString();
                // FirstOrDefault has no ordering, so if several devices on one server share ip and
                // port, which one comes back is left to the database.
                DEVICE dbDevice =
                    context.DEVICE.FirstOrDefault(
                        dev =>
                            dev.IP == ip && dev.PORT == port && dev.CONFIG_SERVER != null && dev.CONFIG_SERVER.GUID == strGuidNode);

                MarshalDevice result = null;

                if (dbDevice != null)
                {
                    var resDevice = CreateMarshalEntity();
                    Update(resDevice, dbDevice, context);
                    result = resDevice;
                }
                // Put runs even when result is null, so the miss is stored too; Create drops this
                // key for the new device's ip, port and server.
                _repositoryCache.Put(cacheId, result);
                return result;
            }
        }

        /// <summary>
        /// Same lookup as the overload above but without the server filter, so the device found may
        /// belong to any server or to none.
        /// </summary>
        public MarshalDevice GetDevice(string ip, int port)
        {
            var cacheId = "DeviceRepository_GetDevice_ip_" + ip + "_port_" + port;

            MarshalDevice cachedDevice;
            if (_repositoryCache.Get(cacheId, out cachedDevice))
            {
                return cachedDevice;
            }
            using (var context = GarvolixVmsManager.Get)
            {
                DEVICE dbDevice =
                    context.DEVICE.FirstOrDefault(dev => dev.IP == ip && dev.PORT == port);
                MarshalDevice result = null;
                if(dbDevice!=null)
                {
                    var resDevice = CreateMarshalEntity();
                    Update(resDevice, dbDevice, context);
                    result = resDevice;
                }
                _repositoryCache.Put(cacheId, result);
                return result;
            }
        }

        /// <summary> Возвращает id серверов страниц </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public List<string> GetServerIds(string ip, int port)
        {
            var cacheId =  "DeviceRepository_GetServerIds_ip_" + ip + "_port_" + port;

            List<string> cachedServList;
            if (_repositoryCache.Get(cacheId, out cachedServList))
            {
                return cachedServList;
            }
            using (var context = GarvolixVmsManager.Get)
            {
                var devicies = context.DEVICE.Where(
                    dev => dev.IP == ip && dev.PORT == port && dev.CONFIG_SERVER != null);
                // Yields one SERVER_ID per matching device with no Distinct, so two devices on one
                // server give that id twice; devices without a config server are filtered out
                // before the Select.
                var result = devicies.Select(dev => dev.CONFIG_SERVER.SERVER_ID).ToList();
                _repositoryCache.Put(cacheId, result);
                return result;
            }
        }

        /// <summary> Проверяем есть ли устройство с заданным айпи и портом </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="serverGuid"> Если задан, то проверяем на данном сервере </param>
        /// <returns></returns>
        public Guid Exist(string ip, int port, Guid serverGuid)
        {
            // Guid.Empty is the not-found answer; otherwise the device's own guid is returned.
            var cacheId = "DeviceRepository_Exist_ip_" + ip + "_port_" + port + "_serverGuid_" + serverGuid;
            Guid cachedGuid;
            if (_repositoryCache.Get(cacheId, out cachedGuid))
            {
                return cachedGuid;
            }
            var strServerGuid = serverGuid.ToString();
            using (var context = GarvolixVmsManager.Get)
            {
                var dbDevice = context.DEVICE.FirstOrDefault(
                    dev => dev.IP == ip && dev.PORT == port && dev.CONFIG_SERVER != null && dev.CONFIG_SERVER.GUID == strServerGuid);
                // Returns before Put, so only found guids are cached and a later lookup for an
                // absent device queries again.
                if (dbDevice == null) return Guid.Empty;
                var guid = Guid.Parse(dbDevice.GUID);
                _repositoryCache.Put(cacheId,guid);

                return guid;
            }
        }

        /// <summary>
        /// Same contract as Exist, matching DOMAIN_NAME instead of IP, with Guid.Empty for not
        /// found.
        /// </summary>
        public Guid ExistByDomainName(string domainName, int port, Guid serverGuid)
        {
            var cacheId = "DeviceRepository_Exist_domainName_" + domainName + "_port_" + port + "_serverGuid_" + serverGuid;
            Guid cachedGuid;
            if (_repositoryCache.Get(cacheId, out cachedGuid))
            {
                return cachedGuid;
            }

            var strGuidServer = serverGuid.ToString();
            using (var context = GarvolixVmsManager.Get)
            {
                var dbDevice =
                    context.DEVICE.FirstOrDefault(
                        dev =>
                            dev.DOMAIN_NAME == domainName && dev.PORT == port && dev.CONFIG_SERVER != null &&
                            dev.CONFIG_SERVER.GUID == strGuidServer);
                // As in Exist, a miss returns before Put and is not cached.
                if (dbDevice == null) return Guid.Empty;
                var guid = Guid.Parse(dbDevice.GUID);
                _repositoryCache.Put(cacheId, guid);
                return guid;

            }
        }

        /// <summary>
        /// Проверить присутствует ли устройство с запрошенным guid
        /// </summary>
        /// <param name="deviceGuid"></param>
        /// <returns></returns>
        public bool IsExist(Guid deviceGuid)
        {
            var cacheId = "DeviceRepository_IsExist_" + deviceGuid;

            bool isExist;
            if (_repositoryCache.Get(cacheId, out isExist))
            {
                return isExist;
            }
            var strGuid = deviceGuid.ToString();
            using (var context = GarvolixVmsManager.Get)
            {
                var dev = context.DEVICE.FirstOrDefault(d => d.GUID == strGuid);
                isExist = dev != null;
                // Both true and false are stored under this key.
                _repositoryCache.Put(cacheId, isExist);
            }
            return isExist;
        }

        protected override MarshalDevice CreateMarshalEntity()
        {
            // The cast picks the constructor overload that takes a MarshalConfigServer, passing
            // null so the entity starts without a config server object.
            return new MarshalDevice((MarshalConfigServer)null);
        }

        protected override int GetId(DEVICE dbEntity)
        {
            return dbEntity.ID;
        }

        protected override string GetGuid(DEVICE dbEntity)
        {
            return dbEntity.GUID;
        }

        protected override void Update(MarshalDevice mEntity, DEVICE dbEntity, GarvolixVmsManager context)
        {
            // Guid.Parse throws FormatException if the stored GUID text is not a valid guid, which
            // stops the whole mapping.
            mEntity.Guid = Guid.Parse(dbEntity.GUID);
            mEntity.VendorId = dbEntity.VENDOR_ID;
            mEntity.DeviceTypeId = dbEntity.DEVICE_TYPE_ID;
            mEntity.Name = dbEntity.NAME;
            mEntity.Ip = dbEntity.IP;
            mEntity.Port = dbEntity.PORT;
            mEntity.HttpPort = dbEntity.HTTP_PORT;
            mEntity.RtspPort = dbEntity.RTSP_PORT;
            mEntity.Mac = dbEntity.MAC;
            mEntity.Login = dbEntity.LOGIN;
            mEntity.Password = dbEntity.PASSWORD;
            mEntity.ModelName = dbEntity.MODEL_NAME;
            mEntity.Password = dbEntity.PASSWORD;
            mEntity.AdditionDate = dbEntity.ADDITION_DATE;
            mEntity.AlarmInPortNum = dbEntity.ALARM_IN_PORT_NUM;
            mEntity.AlarmOutPortNum = dbEntity.ALARM_OUT_PORT_NUM;
            mEntity.SerialNo = dbEntity.SERIAL_NO;
            mEntity.FirmwareVersion = dbEntity.VERSION_FIRMWARE;
            mEntity.DomainName = dbEntity.DOMAIN_NAME;
            // Stored as an int flag: any nonzero value reads as true, and the reverse Update
            // writes back 1 or 0.
            mEntity.RtspEnabled = dbEntity.RTSP_ENABLED != 0;
            // With no config server row, DeviceConfigServerGuid is not assigned and keeps whatever
            // value the entity already had.
            if (dbEntity.CONFIG_SERVER != null)
            {
                mEntity.DeviceConfigServerGuid = Guid.Parse(dbEntity.CONFIG_SERVER.GUID);
            }
            // DeviceType is only filled when the related DEVICE_TYPE row is present; otherwise it
            // is left as it was.
            if (dbEntity.DEVICE_TYPE != null)
            {
                mEntity.DeviceType = dbEntity.DEVICE_TYPE.NAME;
            }
        }
        protected override IQueryable<DEVICE> DbSetQueryable(GarvolixVmsManager context)
        {
            // Eager-loads CONFIG_SERVER and DEVICE_TYPE, the two related rows the row-to-marshal
            // Update reads, for queries built through this method.
            return base.DbSetQueryable(context).Include(x => x.CONFIG_SERVER).Include(x => x.DEVICE_TYPE);
        }
        protected override void Update(DEVICE dbEntity, MarshalDevice mEntity, GarvolixVmsManager context, bool isCreating = false)
        {
            // ID is looked up by the marshal guid through GetDbId; GUID is written as lowercase
            // hyphenated text, the form most lookups here compare against exactly.
            dbEntity.ID = GetDbId(mEntity.Guid);
            dbEntity.GUID = mEntity.Guid.ToString();
            dbEntity.VENDOR_ID = mEntity.VendorId;
            dbEntity.DEVICE_TYPE_ID = mEntity.DeviceTypeId;
            dbEntity.NAME = mEntity.Name;
            dbEntity.IP = mEntity.Ip;
            dbEntity.PORT = mEntity.Port;
            dbEntity.HTTP_PORT = mEntity.HttpPort;
            dbEntity.RTSP_PORT = mEntity.RtspPort;
            dbEntity.MAC = mEntity.Mac;
            dbEntity.LOGIN = mEntity.Login;
            dbEntity.PASSWORD = mEntity.Password;
            dbEntity.MODEL_NAME = mEntity.ModelName;
            dbEntity.PASSWORD = mEntity.Password;
            dbEntity.ADDITION_DATE = mEntity.AdditionDate;
            dbEntity.ALARM_IN_PORT_NUM = mEntity.AlarmInPortNum;
            dbEntity.ALARM_OUT_PORT_NUM = mEntity.AlarmOutPortNum;
            // Resolves the marshal's config server guid to a CONFIG_SERVER id, searching the GUID
            // column and taking server.ID from the match.
            dbEntity.CONFIG_SERVER_ID = GetDbId<CONFIG_SERVER>(mEntity.DeviceConfigServerGuid,
                server => server.ID, "GUID");
            dbEntity.SERIAL_NO = mEntity.SerialNo;
            dbEntity.VERSION_FIRMWARE = mEntity.FirmwareVersion;
            dbEntity.DOMAIN_NAME = mEntity.DomainName;
            dbEntity.RTSP_ENABLED = mEntity.RtspEnabled ? 1 : 0;
        }

        protected override void BeforeRemove(DEVICE dbEntity)
        {
            // Empties the CHANNEL, SYSTEM_LOG, ALARM_SOURCE_INPUT and ONVIF collections so the
            // device is detached from those related rows before it is removed.
            dbEntity.CHANNEL.Clear();
            dbEntity.SYSTEM_LOG.Clear();
            dbEntity.ALARM_SOURCE_INPUT.Clear();
            dbEntity.ONVIF.Clear();

            // The keys are built from this row's IP, PORT, DOMAIN_NAME, GUID and server GUID, so
            // this must run while those values are still on the entity.
            ClearRelatedCachedItems(dbEntity);
        }

        private void ClearRelatedCachedItems(DEVICE dbEntity)
        {
            var ip = dbEntity.IP;
            var port = dbEntity.PORT;
            // A device without a config server passes an empty string, so the server-based keys
            // are dropped in their empty form, for example DeviceRepository_serverGuid with
            // nothing after it.
            var serverGuid = dbEntity.CONFIG_SERVER != null ? dbEntity.CONFIG_SERVER.GUID : "";
            DropCacheItems(dbEntity.GUID,dbEntity.DOMAIN_NAME,ip,port,serverGuid);
        }

        private void ClearRelatedCachedItems(MarshalDevice mEntity)
        {
            // Same removal as the row overload, but built from the marshal values, with
            // DeviceConfigServerGuid converted through ToString.
            DropCacheItems(mEntity.Guid.ToString(), mEntity.DomainName, mEntity.Ip, mEntity.Port, mEntity.DeviceConfigServerGuid.ToString());
        }

        /// <summary>
        /// Each key here must match, character for character, the key built by the corresponding
        /// lookup. If a key format changes in one place, change it in the other. GetServersGuids
        /// has a fixed key and is dropped on every call.
        /// </summary>
        private void DropCacheItems(string entityGuid, string domainName, string ip, int port, string serverGuid)
        {
            // Each removal is independent of the others, so their order does not matter; a key
            // that is not cached is simply removed with no effect on the rest.
            var cacheId = "DeviceRepository_GetServerIds_ip_" + ip + "_port_" + port;
            _repositoryCache.Remove(cacheId);

            cacheId = "DeviceRepository_Exist_ip_" + ip + "_port_" + port + "_serverGuid_" + serverGuid;
            _repositoryCache.Remove(cacheId);

            cacheId = "DeviceRepository_Exist_domainName_" + domainName + "_port_" + port + "_serverGuid_" + serverGuid;
            _repositoryCache.Remove(cacheId);

            cacheId = "DeviceRepository_GetDeviceByGuid_" + entityGuid;
            _repositoryCache.Remove(cacheId);

            cacheId = "DeviceRepository_GetServersGuids";
            _repositoryCache.Remove(cacheId);

            cacheId = "DeviceRepository_GetDevices_ip_" + ip + "_port_" + port;
            _repositoryCache.Remove(cacheId);

            cacheId = "DeviceRepository_serverGuid" + serverGuid;
            _repositoryCache.Remove(cacheId);

            cacheId = "DeviceRepository_GetByServerGuid_" + serverGuid;
            _repositoryCache.Remove(cacheId);

            // The serverGuid text fills the guidNode part, matching the key built by GetDevice(ip,
            // port, guidNode).
            cacheId = "DeviceRepository_GetDevice_ip_" + ip + "_port_" + port + "_guidNode_" + serverGuid;
            _repositoryCache.Remove(cacheId);

            cacheId = "DeviceRepository_GetDevice_ip_" + ip + "_port_" + port;
            _repositoryCache.Remove(cacheId);
        }

        public override void Create(MarshalDevice mEntity)
        {
            // Runs after base.Create, so cached misses for this device's ip, port and server, such
            // as a null from GetDevice or false from HasForServer, are dropped once the device
            // exists.
            base.Create(mEntity);
            ClearRelatedCachedItems(mEntity);
        }
    }


}
