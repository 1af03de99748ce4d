/*
 * Handles device business logic: lookups that fill devices with vendor, config server, ONVIF
 * settings, peer perimeter ids and channels, plus create, update and delete flows that cascade to
 * related stores. A device row is keyed by IP and port together with a config server GUID, so one
 * physical address can appear once per perimeter; several methods gather all rows sharing an IP
 * and port to find the perimeters a device belongs to. Callers mark an entity as created, edited
 * or deleted and pass it to the inherited Save. The add, update and remove overrides write ONVIF
 * settings, channels, alarm rules and config servers. They then update the system perimeter, raise
 * a PerimeterChanged event and, on add and remove, write a system log record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quartz.Util;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.ArchiveSystemSettings;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Security;
using GARVOLIX.MarshalObjects.Marshal.SystemLogs;
using GARVOLIX.MarshalObjects.Tasks.Devices;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.Repository.Interfaces.Authentication;
using GARVOLIX.TaskServer.BusinessLogic.Alarm.Interfaces.Rules;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.Devices.GroupConfig;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.BusinessLogic.Security.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.SystemLogs.Interfaces;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks.Events;
using GARVOLIX.TaskServer.Core.Trx;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.TaskServer.Interface.Interfaces;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.BusinessLogic.Devices
{
    /// <summary>
    /// Состоит в выполнении бизнес-логики связанной с устройствам
    /// </summary>
    internal class DeviceImp : BusinessLogicBaseImp<MarshalDevice, Repository.Interfaces.Devices.IDeviceRepository, MarshalObjects.Validator.IValidator<MarshalDevice>>, IDeviceImp
    {
        /// <summary>
        /// Collaborators are resolved from the IoC container in field initializers, so each
        /// instance takes them once at construction and keeps them for its lifetime.
        /// </summary>
        private readonly IChannelImp _channelImp = IoCServiceServer.Instance.Get<IChannelImp>();
        private readonly ISystemLogImp _systemLog = IoCServiceServer.Instance.Get<ISystemLogImp>();
        private readonly IConfigServerImp _configServerImp = IoCServiceServer.Instance.Get<IConfigServerImp>();
        private readonly ISystemPerimeter _systemPerimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();
        private readonly IUserImp _userImp = IoCServiceServer.Instance.Get<IUserImp>();
        private readonly IPasswordsForAuthenticationRepository _passwordsForAuthentication = IoCServiceServer.Instance.Get<IPasswordsForAuthenticationRepository>();
        private readonly IOnvifImp _onvifImp = IoCServiceServer.Instance.Get<IOnvifImp>();
        private readonly IRecordFolderFacade _recordFolderFacade = IoCServiceServer.Instance.Get<IRecordFolderFacade>();
        private readonly IGroupTemplatesImp _groupTemplatesImp = IoCServiceServer.Instance.Get<IGroupTemplatesImp>();

        /// <summary>
        /// Applied in AddEntityInternal when a new device arrives with RtspPort 0, which is treated
        /// as unspecified; 554 is the standard RTSP port.
        /// </summary>
        private const int DefaultRtspPort = 554;
        /// <summary>
        /// Applied in AddEntityInternal when HttpPort is 0; 80 is the standard HTTP port.
        /// </summary>
        private const int DefaultHttpPort = 80;

        /// <summary>
        /// Найти всех клиентов перечня по порту http.
        /// </summary>
        /// <param name="ip">ip адрес</param>
        /// <param name="port">http порт</param>
        /// <returns>Клиенты перечня.</returns>
        public List<MarshalDevice> GetDevices(string ip, int port)
        {
            // Returns one row per config server that lists this IP and port, so the same address
            // on two perimeters yields two devices.
            var devices = _repository.GetDevices(ip, port);
            foreach (var device in devices)
            {
                // Full fill with channels, which costs several extra queries per returned device.
                FillData(device, true);
            }
            return devices;
        }

        #region IDeviceFacade

        /// <summary>
        /// Вернет вендор устройства (IPTZ)
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        public MarshalVendor GetVendor(Guid deviceId)
        {
            var mDevice = _repository.GetByGuid(deviceId);

            // Relies on an explicit conversion from the stored numeric vendor id to MarshalVendor;
            // nothing else about the device is loaded.
            return (MarshalVendor)mDevice.VendorId;
        }

        /// <summary>
        /// Проверяет есть ли такой сервер в списке устройств
        /// </summary>
        /// <param name="serverGuid">GUID CONFIG_SERVER'а</param>
        /// <returns></returns>
        public bool HasForServer(Guid serverGuid)
        {
            return _repository.HasForServer(serverGuid);
        }

        public List<Guid> GetServersGuids()
        {
            return _repository.GetServersGuids();
        }

        /// <summary>
        /// Вернет список устройств для периметра с идентификатором serverId
        /// </summary>
        /// <param name="serverId">Идентификатор текущего сервера периметра</param>
        public List<MarshalDevice> GetDeviceByServerId(string serverId)
        {
            // The string server id is first resolved to its config server record, because device
            // rows are stored against the config server GUID.
            var cs = _configServerImp.GetByServerId(serverId);
            // An unknown server id yields an empty list rather than null, so callers can iterate
            // the result without a check.
            if (cs == null)
                return new List<MarshalDevice>();
            var devs = _repository.GetByServerGuid(cs.Guid);
            foreach (var marshalDevice in devs)
            {
                FillData(marshalDevice, true);
            }
            return devs;
        }

        /// <summary>
        /// Проверяет текущий сервер на содержание информации об устройстве с определенными параметрами
        /// </summary>
        /// <param name="ip">Ip адрес устройства</param>
        /// <param name="port">Порт устройства</param>
        /// <param name="serverId">Идентификатор сервера</param>
        public MarshalDevice GetDevice(string ip, int port, string serverId)
        {
            // Returns null both when the server id is unknown and when no device matches.
            var cs = _configServerImp.GetByServerId(serverId);
            if (cs == null)
                return null;
            // The search is scoped to this config server's GUID, so a device with the same IP and
            // port on another perimeter is not returned.
            var mDevice = _repository.GetDevice(ip, port, cs.Guid);
            if (mDevice != null)
            {
                FillData(mDevice, true);
            }
            return mDevice;
        }

        /// <summary>
        /// Get device name by ip and port
        /// </summary>
        public string GetDeviceName(string ip, int port)
        {
            var device = _repository.GetDevice(ip, port);
            // Callers get a printable placeholder instead of null when no device has this IP and
            // port.
            return device != null ? device.Name : "-";
        }

        /// <summary>
        /// Устройство работает через RTSP
        /// </summary>
        public bool UseRtspConnection(string ip, int port)
        {
            var device = _repository.GetDevice(ip, port);
            // False both when no device matches and when the device has RTSP disabled.
            return device != null && device.RtspEnabled;
        }

        /// <summary>Идентификаторы периметров, используемых устройством.
        /// <para/>Если определить не удаётся, вернёт пустой список.
        /// </summary>
        public List<string> GetServerIds(string ip, int port)
        {
            return _repository.GetServerIds(ip, port);
        }

        /// <summary>
        /// Удаляет устройства, переданные в коллекции.
        /// </summary>
        /// <param name="devices">Устройства для удаления</param>
        public void RemoveDevices(List<MarshalDevice> devices)
        {
            foreach (var device in devices)
            {
                // Clearing the edited flag first leaves deletion as the only pending state on the
                // entity before it goes to Save.
                device.ResetEdited();
                device.SetDeleted();
                Save(device);
            }
        }
        
        /// <summary>
        /// Проверяет есть ли в периметре переданное устройство
        /// </summary>
        /// <param name="device">Проверяемое устройство</param>
        /// <returns></returns>
        public bool InPerimeter(MarshalDevice device)
        {
            // True as soon as at least one resolvable config server holds a row for the device's
            // IP and port.
            var servers = GetServers(device);
            return servers.Count > 0;
        }

        /// <summary>
        /// Get passwords for devices, while adding they will be filling by default
        /// </summary>
        /// <returns>Passwords list</returns>
        public List<MarshalDevicePassword> GetDefaultPasswordForDevices()
        {
            return _passwordsForAuthentication.GetAll();
        }

        /// <summary>
        /// Save default passwords for devices.
        /// Before any transaction start a request for a rule to save all asynchronous channel settings.
        /// All asynchronous transactions will wait for the restriction.
        /// </summary>
        /// <param name="passwords">Passwords</param>
        public void SaveDefaultPasswordForDevices(List<MarshalDevicePassword> passwords)
        {
            // All password changes run inside one read-uncommitted transaction, so the whole list
            // is written as a single unit of work.
            var tx = new Tx();
            tx.RequiredReadUncommitted(() =>
            {
                // One sync helper is built per call and wraps the same repository used for the
                // direct writes below.
                var syncImp = new SyncCommandImp<MarshalDevicePassword, Repository.Interfaces.Authentication.IPasswordsForAuthenticationRepository>(_passwordsForAuthentication);
                foreach (var pass in passwords)
                {
                    // The flags are checked in order created, edited, deleted, so an entry flagged
                    // as both created and edited is only created; each write is followed by a sync
                    // save of the same entry.
                    if (pass.IsCreated)
                    {
                        _passwordsForAuthentication.Create(pass);
                        syncImp.Save(pass);
                        continue;
                    }
                    if (pass.IsEdited)
                    {
                        _passwordsForAuthentication.Update(pass);
                        syncImp.Save(pass);
                        continue;
                    }
                    // Entries carrying none of the three flags are skipped without any write.
                    if (!pass.IsDeleted) continue;
                    _passwordsForAuthentication.Delete(pass);
                    syncImp.Save(pass);
                }
            });
        }

        /// <summary>
        /// Проверяет устройство на принадлежность перечню определенного сервера.
        /// </summary>
        /// <param name="guidDevice">идентификатор устройтва</param>
        /// <param name="serverId">Идентификатор периметра где проверяется устройство</param>
        /// <returns>true, если устройство принадлежит указанному периметру.</returns>
        public bool InPerimeterServer(Guid guidDevice, string serverId)
        {
            // Uses the inherited lookup; an unknown GUID gives false rather than an exception.
            var device = GetByGuid(guidDevice);

            if (device == null)
                return false;

            var servers = GetServers(device);

            // Plain string equality on ServerId, so the comparison is case-sensitive.
            return servers.Any(server => server.ServerId == serverId);
        }

        /// <summary>
        /// Get perimeters the device belongs 
        /// </summary>
        /// <param name="device">Tested device</param>
        /// <returns>Список серверов, которым принадлежит устройство</returns>
        public List<MarshalConfigServer> GetServers(MarshalDevice device)
        {
            // A null device gives an empty list, which InPerimeter turns into false.
            var servers = new List<MarshalConfigServer>();
            if (device == null)
                return servers;

            // Each row sharing the device's IP and port is loaded with its channels, although only
            // its config server GUID is read below.
            var marshalDevices = GetDevices(device.Ip, device.Port);
            foreach (var dev in marshalDevices)
            {
                var config = _configServerImp.GetByGuid(dev.DeviceConfigServerGuid);
                // Rows whose config server cannot be resolved are dropped; for example two rows at
                // one address, one pointing at a missing config server, give a list of one.
                if (config != null)
                    servers.Add(config);
            }

            return servers;
        }

        /// <summary>
        /// Проверка существования устройства
        /// </summary>
        /// <param name="ip">IP устройства</param>
        /// <param name="port">Порт устройства</param>
        /// <param name="serverGuid">GUID CONFIG_SERVER'а</param>
        /// <returns>GUID устройства или пустой GUID, если устройство не найдено</returns>
        public Guid Exist(string ip, int port, Guid serverGuid)
        {
            return _repository.Exist(ip, port, serverGuid);
        }

        /// <summary>
        /// Проверка существования устройства по домену
        /// </summary>
        /// <param name="domainName">Domain name устройства</param>
        /// <param name="port">Порт устройства</param>
        /// <param name="serverGuid">GUID CONFIG_SERVER'а</param>
        /// <returns>GUID устройства или пустой GUID, если устройство не найдено</returns>
        public Guid ExistByDomainName(string domainName, int port, Guid serverGuid)
        {
            return _repository.ExistByDomainName(domainName, port, serverGuid);
        }

        /// <summary>
        /// Получить устройства разделенные по перечням
        /// </summary>
        public List<MarshalDevice> GetAll(string serverId)
        {
            // Builds the fully joined list for every server, then filters in memory by the
            // ServerId of each device's resolved server.
            return GetAll().Where(dev => dev.Server.ServerId == serverId).ToList();
        }

        /// <summary>
        /// Добавить вручную устройства на определенные перечни
        /// </summary>
        /// <param name="newDevice">Новое устройство</param>
        public MarshalDevice ManualAddDevice(MarshalDevice newDevice)
        {
            // The helper may adjust the new device and returns validation messages; any message
            // aborts the add, with all messages joined without a separator.
            var validationMessages = ManualAddHelper.TryPatchNewDevice(newDevice);
            if (validationMessages.Any())
                throw new BusinessLogicException(string.Concat(validationMessages));

            // A fresh GUID is assigned before saving so that the channels and ONVIF settings
            // created in AddEntityInternal can reference it.
            newDevice.Guid = Guid.NewGuid();

            newDevice.SetCreated();
            Save(newDevice);

            return newDevice;
        }

        /// <summary>
        /// Проверка наличия устройства
        /// </summary>
        public bool IsExist(Guid deviceGuid)
        {
            return _repository.IsExist(deviceGuid);
        }
        #endregion

        /// <summary>
        /// Loads servers, devices, channels and ONVIF settings in four bulk calls and joins them in
        /// memory, instead of issuing per-device queries as FillData does.
        /// </summary>
        public override List<MarshalDevice> GetAll()
        {
            var servers = _configServerImp.GetAll();

            var devicesUnknown = _repository.GetAll();
            var allChannelsUnknown = _channelImp.GetAllQuickLoad();
            var allOnvifsUnknown = _onvifImp.GetAll();

            foreach (var mDevice in devicesUnknown)
            {
                mDevice.Vendor = (MarshalVendor)mDevice.VendorId;
                // Server stays null when the device's config server GUID has no match in the
                // loaded list.
                mDevice.Server = servers.FirstOrDefault(s => s.Guid == mDevice.DeviceConfigServerGuid);
                // Unlike FillData, channels here get no default streams added; each only receives
                // the vendor and a back reference to its device.
                mDevice.Channels = allChannelsUnknown.Where(ch => ch.DeviceGuid == mDevice.Guid).ToList();

                foreach (var marshalChannel in mDevice.Channels)
                {
                    marshalChannel.Vendor = (MarshalVendor)mDevice.VendorId;
                    marshalChannel.CoupledDevice = mDevice;
                }

                // At most one ONVIF record is attached per device; the first match wins.
                mDevice.Onvif = allOnvifsUnknown.FirstOrDefault(o => o.DeviceGuid == mDevice.Guid);
            }

            foreach (var dev in devicesUnknown)
            {
                var device = dev;
                // Collects the config server GUIDs of every row with the same IP and port,
                // including this row itself.
                var serverGuids = devicesUnknown.Where(d => d.Ip == device.Ip && d.Port == device.Port)
                    .Select(d => d.DeviceConfigServerGuid);
                dev.AddedServers = servers.Where(s => serverGuids.Contains(s.Guid)).Select(s => s.ServerId).ToList();
            }

            return devicesUnknown;
        }

        /// <summary>
        /// Записать устройство и опрашиваемые каналы устройства в БД
        /// </summary>
        /// <param name="mEntity">Устройство со списком опрашиваемых каналов</param>
        protected override void AddEntityInternal(MarshalDevice mEntity)
        {
            try
            {
                // By operator precedence this reads as two checks: a defined IP must be free for
                // this port and server, and a given domain name must be free for this port and
                // server. A device with an undefined IP and no domain name skips both, and Server
                // must be set because its GUID is read here.
                if (!ManualAddHelper.HasUndefinedIp(mEntity) && Exist(mEntity.Ip, mEntity.Port, mEntity.Server.Guid) != Guid.Empty
                    || ManualAddHelper.HasDomainName(mEntity) && ExistByDomainName(mEntity.DomainName, mEntity.Port, mEntity.Server.Guid) != Guid.Empty)
                {
                    // This exception is raised inside the try, so the general catch below logs it
                    // and rethrows it as a new BusinessLogicException carrying the same message.
                    throw new BusinessLogicException(GARVOLIX.TaskServer.Core.Resource.DeviceWithSpecifiedAddressAlreadyPresentPerimeter);
                }

                // Local server time is stored, not UTC.
                mEntity.AdditionDate = DateTime.Now;

                // A clone is marked created so the device's own Server object keeps its flags; it
                // is saved only when no config server with that GUID exists yet.
                var serv = (MarshalConfigServer)mEntity.Server.Clone();

                serv.SetCreated();
                if (!_configServerImp.IsExist(serv.Guid))
                {
                    // Only in that case does DeviceConfigServerGuid take the GUID returned by the
                    // save; otherwise it keeps the value the device arrived with.
                    mEntity.DeviceConfigServerGuid = _configServerImp.Save(serv);
                }

                if (mEntity.HttpPort == 0)
                {
                    mEntity.HttpPort = DefaultHttpPort;
                }

                if (mEntity.RtspPort == 0)
                {
                    mEntity.RtspPort = DefaultRtspPort;
                }

                // The device row is created before ONVIF settings and channels, which refer to it
                // by GUID.
                _repository.Create(mEntity);

                // ONVIF settings are stored only for ONVIF-vendor devices that carry them; for
                // other vendors they are ignored.
                if (mEntity.VendorId == MarshalVendor.Onvif.Id && mEntity.Onvif != null)
                {
                    _onvifImp.Save(mEntity.Onvif);
                }

                // The default record folder of the device's server is looked up once and shared by
                // all new channels; with none found, each channel gets no folder.
                var recordfolder = _recordFolderFacade.GetAllByServer(mEntity.Server.Guid).FirstOrDefault(folder => folder.IsDefault);
                foreach (var ch in mEntity.Channels)
                {
                    if (ch.RecordSettings.RecordingPacketSize == 0)
                    {
                        // The default packet size is the configured package count times the
                        // configured megabyte size; for example a count of 4 with a megabyte of
                        // 1,048,576 gives 4,194,304.
                        ch.RecordSettings.RecordingPacketSize = ServerNodeParameters.Instance.CommonParameters.RecordMode_Channel_DefaultPackageSize * ServerNodeParameters.Instance.CommonParameters.Megabyte;
                    }

                    ch.Vendor = mEntity.Vendor;
                    // Channels inherit the device's vendor and GUID, so they link to the row just
                    // created.
                    ch.DeviceGuid = mEntity.Guid;
                    if (recordfolder != null)
                    {
                        ch.AssignedRecordFolderGuid = recordfolder.Guid;
                    }
                    else
                    {
                        ch.AssignedRecordFolderGuid = null;
                    }
                    ch.SetCreated();
                    _channelImp.Save(ch);
                }

                // Grants the new channels to the calling user unless that user is an
                // administrator.
                AddChannelsToUser(mEntity);

                // Добавление устройства в перечень
                _systemPerimeter.Add(mEntity, true);

                // The event carries the current node's server id, not the server the device was
                // added to.
                EventHolder.Instance.RaiseEvent(new PerimeterChanged(ServerNodeParameters.Instance.CurrentServer.ServerId, mEntity, PerimeterState.Add));

                // The log record is parameterized with the device IP and port and also receives
                // the device itself.
                _systemLog.AddLogRecord(DateTime.Now, SystemLogEventTypes.AddDeviceToSystemPerimeter, ContextDataHelper.GetClientLogin(), new[] { mEntity.Ip, mEntity.Port.ToString() }, mEntity);

            }
            catch (System.Data.Entity.Validation.DbEntityValidationException ex)
            {
                // Both handlers log the full exception, write an AddDeviceError record with the
                // message, and rethrow a BusinessLogicException that carries only the message
                // text.
                Logger.Error(GARVOLIX.TaskServer.Core.Resource.ErrorOccurredWhileSavingDeviceDatabase, ex.ToString());
                _systemLog.AddLogRecord(DateTime.Now, SystemLogEventTypes.AddDeviceError, ContextDataHelper.GetClientLogin(), new string[] { null, ex.Message });
                throw new BusinessLogicException(ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error(GARVOLIX.TaskServer.Core.Resource.ErrorOccurredWhileSavingDeviceDatabase, ex.ToString());
                _systemLog.AddLogRecord(DateTime.Now, SystemLogEventTypes.AddDeviceError, ContextDataHelper.GetClientLogin(), new string[] { null, ex.Message });
                throw new BusinessLogicException(ex.Message);
            }

            // Device для которого IP адрес был указан 0.0.0.0 необходимо начать процедуру определения IP 
            if (ManualAddHelper.IsUndefinedAndReadyToConnect(mEntity))
            {
                // Runs only after the try block completed, so a failed add never starts address
                // discovery; the task receives the copy returned by DeepClone rather than mEntity
                // itself.
                DeviceTryDefineServerTask.RunAsync(ServerNodeParameters.Instance.CurrentServer.ServerId, mEntity.DeepClone(), true);
            }
        }

        /// <summary>
        /// Обновить в БД данные об устройстве
        /// </summary>
        /// <param name="mEntity">Устройство, обновляемое в БД</param>
        protected override void UpdateEntityInternal(MarshalDevice mEntity)
        {
            try
            {
                // Сохранение onvif параметров
                if (mEntity.Onvif != null)
                {
                    // ONVIF settings present on the device are always marked edited and saved,
                    // whether or not they changed.
                    mEntity.Onvif.SetEdited();
                    _onvifImp.Save(mEntity.Onvif);
                }

                // Обновление каналов устройства в БД
                foreach (var channel in mEntity.Channels.ToList())
                {

                    // Every channel is passed to Save; its own state flags determine the write,
                    // and iteration runs over a copy because deleted channels are removed from the
                    // live list.
                    _channelImp.Save(channel);
                    if (channel.IsDeleted)
                    {
                        // Deleted channels leave the device's list, so the perimeter update and
                        // event below do not carry them.
                        mEntity.Channels.Remove(channel);
                    }
                    // Each channel is reset to the saved state after its write, deleted ones
                    // included.
                    channel.SetSavedOk();
                }

                //destroy alarm rules linked to device inputs
                RemoveAlarmRulesLinkedToDeviceAlarmInputs(mEntity.Guid, mEntity.AlarmInPortNum);

                // An empty ConfigSystemGuid marks an incomplete server object, so the full record
                // is re-read by its ServerId before saving.
                if (mEntity.Server.ConfigSystemGuid == Guid.Empty)
                {
                    mEntity.Server = _configServerImp.GetByServerId(mEntity.Server.ServerId);
                }

                // Обновление ConfigServer'а, соответствующего текущему устройству
                mEntity.DeviceConfigServerGuid = _configServerImp.Save(mEntity.Server);

                // The device row is updated only after DeviceConfigServerGuid has been refreshed
                // from the config server save.
                _repository.Update(mEntity);

                // Обновление устройства в перечне
                _systemPerimeter.Update(mEntity);

                EventHolder.Instance.RaiseEvent(new PerimeterChanged(ServerNodeParameters.Instance.CurrentServer.ServerId, mEntity, PerimeterState.Update));
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException ex)
            {
                // Both handlers log the error, write a SystemError record naming the device IP and
                // message, and rethrow a BusinessLogicException with the message only.
                Logger.Error(GARVOLIX.TaskServer.Core.Resource.ErrorOccurredWhileUpdatingDeviceInformationDatabase, ex.ToString());
                _systemLog.AddLogRecord(DateTime.Now, SystemLogEventTypes.SystemError, string.Format(GARVOLIX.TaskServer.Core.Resource.ExceptionOccurredWhileSavingDevice, mEntity.Ip, ex.Message));
                throw new BusinessLogicException(ex.Message);
            }
            catch (Exception ex)
            {
                Logger.Error(GARVOLIX.TaskServer.Core.Resource.ErrorOccurredWhileUpdatingDeviceInformationDatabase, ex.ToString());
                _systemLog.AddLogRecord(DateTime.Now, SystemLogEventTypes.SystemError, string.Format(GARVOLIX.TaskServer.Core.Resource.ExceptionOccurredWhileSavingDevice, mEntity.Ip, ex.Message));
                throw new BusinessLogicException(ex.Message);
            }
        }

        /// <summary>
        /// Удалить из БД устройство и его опрашиваемые каналы
        /// </summary>
        /// <param name="mEntity">Устройство для удаления</param>
        protected override void RemoveEntityInternal(MarshalDevice mEntity)
        {
            try
            {
                // Устройство удаляется в случае, если канал уже был удален у пользователей с правами администраторов
                if (mEntity.Channels.Count == 0)
                {
                    // With no channels in memory, the stored channels are reloaded so that they
                    // are deleted too and their GUIDs reach the group status cleanup below.
                    mEntity.Channels = _channelImp.GetByDeviceGuid(mEntity.Guid);
                }

                // Удаление onvif параметров
                if (mEntity.Onvif != null)
                {
                    // The edited flag is cleared first so the ONVIF record's only pending state is
                    // deletion.
                    mEntity.Onvif.ResetEdited();
                    mEntity.Onvif.SetDeleted();
                    _onvifImp.Save(mEntity.Onvif);
                }

                // Удаление записей об устройстве в БД
                foreach (var channel in mEntity.Channels)
                {
                    channel.SetDeleted();
                    _channelImp.Save(channel);
                }

                // Called without an input count, so the default of zero is passed on to the alarm
                // rule removal.
                RemoveAlarmRulesLinkedToDeviceAlarmInputs(mEntity.Guid);

                // Channels, ONVIF settings and alarm rules are removed before the device row
                // itself.
                _repository.Delete(mEntity);

                _systemPerimeter.Remove(mEntity);

                // Group status records are cleared for every channel GUID plus the device GUID.
                List<Guid> channelsGuid = mEntity.Channels.Select(item => item.Guid).ToList();
                var receiversTargetsGroupsGuids = new List<Guid>();
                receiversTargetsGroupsGuids.AddRange(channelsGuid);
                receiversTargetsGroupsGuids.Add(mEntity.Guid);
                _groupTemplatesImp.RemoveStatusByTargets(receiversTargetsGroupsGuids); // удаление записей с GUID каналов и GUID устройства из таблицы GROUP_RECEIVERS_TARGETS_STATUS
                // The vendor factory is resolved at call time; dispose is started with the vendor
                // id and device info, and its task is not awaited here.
                IVendorFactory vendorFactory = IoCServiceServer.Instance.Get<IVendorFactory>();
                var info = mEntity.ToDisposeDeviceInfo();
                vendorFactory.DisposeDeviceAsync(mEntity.VendorId, info, null);
                EventHolder.Instance.RaiseEvent(new PerimeterChanged(ServerNodeParameters.Instance.CurrentServer.ServerId, mEntity, PerimeterState.Remove));
                _systemLog.AddLogRecord(DateTime.Now, SystemLogEventTypes.RemoveDeviceFromSystemPerimeter, ContextDataHelper.GetClientLogin(), new[] { mEntity.Name, mEntity.Ip, mEntity.Port.ToString() });
            }
            catch (System.Data.Entity.Infrastructure.DbUpdateException ex)
            {
                // A database update failure is reported with a message naming the device, and the
                // original exception is kept as the inner exception.
                throw new BusinessLogicException(string.Format(TaskServerResources.Device_NotDeleteForeignKey, mEntity.Name), ex);
            }
            catch (Exception ex)
            {
                // Other failures are logged and rethrown with a fixed message, again keeping the
                // inner exception.
                Logger.Error(GARVOLIX.TaskServer.Core.Resource.ErrorOccurredWhileSavingPreviouslyDeviceDatabase, ex.ToString());
                throw new BusinessLogicException(GARVOLIX.TaskServer.Core.Resource.ErrorOccurredWhileSavingPreviouslyDeviceDatabase, ex);
            }
        }

        /// <summary>
        /// Заполняет объект данными перед его возвратом
        /// </summary>
        protected override void FillData(MarshalDevice mEntity, bool isLoadChild = true)
        {
            // Null is ignored, so callers may pass a lookup result straight in.
            if (mEntity == null)
                return;

            mEntity.Vendor = (MarshalVendor)mEntity.VendorId;
            // Config server, peer server ids and ONVIF settings are each fetched with a separate
            // call per device.
            mEntity.Server = _configServerImp.GetByGuid(mEntity.DeviceConfigServerGuid);
            mEntity.AddedServers = _repository.GetServerIds(mEntity.Ip, mEntity.Port);
            mEntity.Onvif = _onvifImp.FindByDeviceGuid(mEntity.Guid);

            // With isLoadChild false the device is returned without its channels.
            if (!isLoadChild) return;
            
            // Загрузка каналов устройства
            mEntity.Channels = _channelImp.GetByDeviceGuid(mEntity.Guid);

            UpdateChannels(mEntity);
        }

        /// <summary>
        /// Обновление информации о каналах устройства (вендор, устройство, родительское устройство)
        /// </summary>
        /// <param name="mDevice">Устройство, чьи каналы обновляются</param>
        private void UpdateChannels(MarshalDevice mDevice)
        {
            foreach (var ch in mDevice.Channels)
            {
                ch.Vendor = mDevice.Vendor;
                ch.CoupledDevice = mDevice;

                // A channel with no streams is given a main and an extra stream with fresh GUIDs;
                // these exist only in memory until the channel is saved.
                if (ch.Streams.Count == 0)
                {
                    ch.Streams.Add(new MarshalStream { Guid = Guid.NewGuid(), Type = MarshalStreamTypes.MainStream });
                    ch.Streams.Add(new MarshalStream { Guid = Guid.NewGuid(), Type = MarshalStreamTypes.ExtraStream1 });
                }
            }
        }

        /// <summary>
        /// Looks up the calling user by the login from the request context; the channels are
        /// granted only when that user is not an administrator.
        /// </summary>
        private void AddChannelsToUser(MarshalDevice device)
        {
            var user = _userImp.GetByLogin(ContextDataHelper.GetClientLogin());
            if (!_userImp.IsAdmin(user.Guid))
            {
                _userImp.AddChannelsToUser(user, device.Channels);
            }
        }

        /// <summary>
        /// The alarm input service is resolved on each call; the count of inputs to keep is passed
        /// through, with zero when the caller gives none, as removal does, while update passes the
        /// device's AlarmInPortNum.
        /// </summary>
        private void RemoveAlarmRulesLinkedToDeviceAlarmInputs(Guid deviceGuid, int keepedInputs = 0)
        {
            IoCServiceServer.Instance.Get<IAlarmSourceInputImp>().RemoveLinkedAlarmRulesForDevice(deviceGuid, keepedInputs);
        }
    }
}
