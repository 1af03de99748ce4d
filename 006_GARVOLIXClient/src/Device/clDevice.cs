/*
 * Client-side model of a device that mirrors a MarshalDevice transport object: the constructor and
 * UpdateDeviceWithoutChannels copy fields in, and CreateMarshal and CreateMarshalWithChannel copy
 * them back out. Every lookup and save goes through the device facade from ProcessManager. That
 * facade is either the default one or one bound to server metadata found in ServerHolder by id.
 * Query methods wrap each returned MarshalDevice in a new clDevice, channels included. Equality
 * and hashing rest on the server, IP and port only, not on the Guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.MarshalObjects.NodePerimeter;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.Client.Wcf;
using GARVOLIX.TaskServer.Interface.Interfaces;

namespace GARVOLIX.Client.Device
{
    /// <summary>
    /// Класс описывающий камеру.
    /// </summary>
    public class clDevice : clConfigServerObject
    {
        /// <summary>
        /// Both lists are replaced wholesale by their property setters, so outside code may hold
        /// the same list instance as this object.
        /// </summary>
        private List<string> _addedServers = new List<string>();
        private List<clChannel> _channels = new List<clChannel>();
        private bool _alreadyInPerimeter;

        /// <summary>
        /// Данные для входа на устройство.
        /// </summary>
        public string Login { get; set; }

        /// <summary>
        /// Пароль для входа на устройство.
        /// </summary>
        public string Password { get; set; }

        public string Mac { get; set; }

        public string ModelName { get; set; }
        
        /// <summary>
        /// IP-адрес устройства.
        /// </summary>
        public string Ip { get; set; } 
        
        public int Port { get; set; }
        
        public int RtspPort { get; set; }
        
        public int HttpPort { get; set; }
        
        /// <summary>
        /// Название устройства.
        /// </summary>
        public string Name { get; set; }
        
        public int AlarmInPortNum { get; set; }
        
        public int AlarmOutPortNum { get; set; }
        
        /// <summary>
        /// Версия прошивки.
        /// </summary>
        public string FirmwareVersion { get; set; }
        
        /// <summary>
        /// Имя устройства в сети.
        /// </summary>
        public string DomainName { get; set; }

        /// <summary>
        /// Совместимость с RTSP протоколом.
        /// </summary>
        public bool RtspEnabled { get; set; }

        public MarshalDeviceStatuses Status { get; set; }

        /// <summary>
        /// Список каналов видеокамеры.
        /// </summary>
        public List<clChannel> Channels
        {
            get { return _channels; }
            set { _channels = value; }
        }
        
        /// <summary>
        /// Производитель устройства.
        /// </summary>
        public GARVOLIX.MarshalObjects.Marshal.MarshalVendor Vendor { get; set; }

        public DateTime? AdditionDate { get; set; }

        /// <summary>
        /// Every set raises the change notification, even when the value is unchanged; InPerimeter
        /// and InPerimeterServer store their results here.
        /// </summary>
        public bool AlreadyInPerimeter {
            get { return _alreadyInPerimeter; }
            set {
                _alreadyInPerimeter = value;
                RaisePropertyChanged("AlreadyInPerimeter");
            }
        }

        /// <summary>
        /// The private setters mean these three are only filled from a MarshalDevice in
        /// UpdateDeviceWithoutChannels; CreateMarshal carries them back unchanged.
        /// </summary>
        public string SerialNo { get; private set; }

        public string DeviceType { get; private set; }

        public int DeviceTypeId { get; private set; }

        public List<string> AddedServers {
            get { return _addedServers; }
            set { _addedServers = value; }
        }

        /// <summary>
        /// CreateMarshal overwrites this on the outgoing marshal with Server.Guid whenever the
        /// marshal has a server.
        /// </summary>
        public Guid DeviceConfigServerGuid { get; set; }

        public clOnvif Onvif { get; set; }

        /// <summary>
        /// Builds an empty device for the given server; Channels starts as an empty list and all
        /// other fields keep their defaults.
        /// </summary>
        public clDevice(clConfigServer server)
        {
            Server = server;
        }

        /// <summary>
        /// A null argument leaves an empty device with a null Server and no channels.
        /// </summary>
        public clDevice(MarshalDevice mDevice)
        {
            if (mDevice == null) return;
            
            UpdateDeviceWithoutChannels(mDevice);
            
            // Each marshal channel is pointed back at its parent marshal device before being
            // wrapped, so the clChannel sees its owner.
            foreach (var c in mDevice.Channels)
            {
                c.CoupledDevice = mDevice;
                _channels.Add(new clChannel(c));
            }
        }

        /// <summary>
        /// Re-reads the device by the current Guid and refreshes every field except Channels.
        /// UpdateDeviceWithoutChannels reads the source with no null check, so the lookup must find
        /// the device.
        /// </summary>
        public override void LoadProperties()
        {
            var mDevice = ProcessManager.GetDeviceFacade().GetByGuid(Guid);
            UpdateDeviceWithoutChannels(mDevice);
        }

        #region static методы
        
        /// <summary>
        /// Reads every device known to the default facade and wraps each one with its channels.
        /// </summary>
        public static List<clDevice> GetAllFromBd()
        {
            var markets = ProcessManager.GetDeviceFacade().GetAll();
            return markets.Select(mDevice => new clDevice(mDevice)).ToList();
        }

        /// <summary>
        /// Получает все камеры с сервера Id которого указан в deviceServerId. Сервер должен быть подключен к серверу с Id равным connectedServerId.
        /// </summary>
        /// <param name="connectedServerId"></param>
        /// <param name="deviceServerId"></param>
        /// <returns></returns>
        public static List<clDevice> GetAllFromBd(string connectedServerId, string deviceServerId)
        {
            var connectedServerMetadata = ServerHolder.Instance.Get(connectedServerId);
            if (connectedServerMetadata == null) return new List<clDevice>();

            var markets = ProcessManager.GetDeviceFacade(connectedServerMetadata).GetAll(deviceServerId);
            return markets.Select(mDevice => new clDevice(mDevice)).ToList();
        }

        /// <summary>
        /// Получает список видеокамер с сервера, который в периметре.
        /// </summary>
        /// <param name="serverId">Id сервера.</param>
        /// <returns></returns>
        public static List<clDevice> GetAllFromPerimeter(string serverId)
        {
            var devices = SystemPerimeters.Instance.GetDevices(serverId);
            return devices.Select(mDevice => new clDevice(mDevice)).ToList();
        }

        /// <summary>
        /// An empty serverId uses the default facade. Otherwise the server must be registered in
        /// ServerHolder. Null is returned when that server or the device cannot be found.
        /// </summary>
        public static clDevice GetByGuidFromBd(Guid guid, string serverId = "")
        {
            MarshalDevice marshalDevice;

            if (string.IsNullOrEmpty(serverId))
            {
                marshalDevice = ProcessManager.GetDeviceFacade().GetByGuid(guid);
                if (marshalDevice != null) return new clDevice(marshalDevice);
            }
            else
            {
                var connectedServerMetadata = ServerHolder.Instance.Get(serverId);
                if (connectedServerMetadata == null) return null;

                marshalDevice = ProcessManager.GetDeviceFacade(connectedServerMetadata).GetByGuid(guid);
                if (marshalDevice != null) return new clDevice(marshalDevice);
            }
           
            return null;
        }

        /// <summary>
        /// Follows the same server routing as GetByGuidFromBd; an unknown serverId gives false
        /// without calling any facade.
        /// </summary>
        public static bool IsExist(Guid deviceGuid, string serverId = "")
        {
            if (string.IsNullOrEmpty(serverId))
            {
                return ProcessManager.GetDeviceFacade().IsExist(deviceGuid);
            }
            var connectedServerMetadata = ServerHolder.Instance.Get(serverId);
            if (connectedServerMetadata == null) return false;
            return ProcessManager.GetDeviceFacade(connectedServerMetadata).IsExist(deviceGuid);
        }
        #endregion

        #region Операции с БД

        /// <summary>
        /// Сохраняет объект в базу.
        /// </summary>
        /// <param name="saveWithChannels">Сохранять ли каналы.</param>
        public void Save(bool saveWithChannels = false)
        {
            var mDevice = saveWithChannels ? CreateMarshalWithChannel() : CreateMarshal();
            Guid = ProcessManager.GetDeviceFacade().Save(mDevice);
            SetSavedOK();
        }

        /// <summary>
        /// Always sends the channels too. The returned device is only tested for null, so this
        /// object's Guid and fields stay as they were.
        /// </summary>
        public bool AddAsNew()
        {
            var mDevice = ProcessManager.GetDeviceFacade().ManualAddDevice(CreateMarshalWithChannel());
            return mDevice != null;
        }

        /// <summary>
        /// Example: with channels A and B and the list {A}, HasAllChannels is false, HasAnyChannel
        /// is true and HasOtherChannels is true. With no channels, HasAllChannels is true and the
        /// other two are false.
        /// </summary>
        public bool HasAllChannels(List<Guid> channels)
        {
            return Channels.All(ch => channels.Contains(ch.Guid));
        }

        public bool HasAnyChannel(List<Guid> channels)
        {
            return Channels.Any(ch => channels.Contains(ch.Guid));
        }

        public bool HasOtherChannels(List<Guid> channels)
        {
            return Channels.Any(channel => !channels.Contains(channel.Guid));
        }

        public bool InPerimeter()
        {
            var result = ProcessManager.GetDeviceFacade().InPerimeter(CreateMarshal());
            AlreadyInPerimeter = result;
            return result;
        }

        /// <summary>
        /// Checks by Guid against this device's own server, so Server must be set; InPerimeter
        /// instead sends the whole marshalled device.
        /// </summary>
        public bool InPerimeterServer()
        {
            var result = ProcessManager.GetDeviceFacade().InPerimeterServer(Guid, Server.ServerId);
            AlreadyInPerimeter = result;
            return result;
        }

        

        /// <summary>
        /// Each MarshalServer returned by the facade becomes a new clConfigServer.
        /// </summary>
        public List<clConfigServer> GetServers()
        {
            return ProcessManager.GetDeviceFacade().GetServers(CreateMarshal()).Select(mn =>
                new clConfigServer(mn)).ToList();

        }
        
        #endregion
        #region Работа с данными меременными

        /// <summary>
        /// Copies everything but channels and replaces Server with a new wrapper around
        /// source.Server. Onvif is only replaced when the source has one, so an existing Onvif
        /// survives a source without it.
        /// </summary>
        public void UpdateDeviceWithoutChannels(MarshalDevice source)
        {
            Guid = source.Guid;
            IsCreated = IsCreated;
            IsEdited = IsEdited;
            IsDeleted = IsDeleted;
            Server = new clConfigServer(source.Server);
            Login = source.Login;
            Password = source.Password;
            Mac = source.Mac;
            ModelName = source.ModelName;
            Ip = source.Ip;
            Port = source.Port;
            HttpPort = source.HttpPort;
            RtspPort = source.RtspPort;
            Name = source.Name;
            AlarmInPortNum = source.AlarmInPortNum;
            AlarmOutPortNum = source.AlarmOutPortNum;
            Status = source.Status;
            Vendor = source.Vendor;
            AdditionDate = source.AdditionDate;
            SerialNo = source.SerialNo;
            DeviceType = source.DeviceType;
            DeviceTypeId = source.DeviceTypeId;
            DeviceConfigServerGuid = source.DeviceConfigServerGuid;
            AddedServers = source.AddedServers;
            FirmwareVersion = source.FirmwareVersion;
            DomainName = source.DomainName;
            RtspEnabled = source.RtspEnabled;

            if (source.Onvif != null)
            {
                Onvif = new clOnvif
                            {
                                DeviceGuid = source.Guid,
                                Guid = source.Onvif.Guid,
                                UrlDeviceService = source.Onvif.UrlDeviceService,
                            };
            }
        }
        

        /// <summary>
        /// Builds the transport object around the marshal form of Server. The optional parts are
        /// added afterwards because each depends on a null check.
        /// </summary>
        public MarshalDevice CreateMarshal()
        {
            var mDevice = new MarshalDevice(GetMarshalServer())
            {
                Guid = Guid, IsCreated = IsCreated,
                IsEdited = IsEdited,
                IsDeleted = IsDeleted,
                Login = Login,
                Password = Password, 
                Mac = Mac,
                ModelName = ModelName,
                Ip = Ip,
                Port = Port,
                HttpPort = HttpPort,
                RtspPort = RtspPort,
                Name = Name,
                AdditionDate = AdditionDate,
                AlarmInPortNum = AlarmInPortNum,
                AlarmOutPortNum = AlarmOutPortNum,
                Status = Status,
                Vendor = Vendor,
                DeviceType = DeviceType,
                DeviceTypeId = DeviceTypeId,
                SerialNo = SerialNo,
                FirmwareVersion = FirmwareVersion,
                DomainName = DomainName,
                RtspEnabled = RtspEnabled
            };

            // VendorId is only filled when a vendor is set, since it is read from Vendor.
            if(mDevice.Vendor!=null)
            {
                mDevice.VendorId = Vendor.Id;
            }

            if(mDevice.Server!=null)
            {
                mDevice.DeviceConfigServerGuid = Server.Guid;
            }

            // The Onvif part is always sent as edited and is tied to this device's Guid.
            if (Onvif != null)
            {
                mDevice.Onvif = new MarshalOnvif
                {
                    IsEdited = true,
                    DeviceGuid = Guid,
                    Guid = Onvif.Guid,
                    UrlDeviceService = Onvif.UrlDeviceService,
                };
            }

            return mDevice;
        }

        /// <summary>
        /// Each channel is marshalled and linked back to the new marshal device, the same
        /// back-reference the constructor sets when reading channels in.
        /// </summary>
        public MarshalDevice CreateMarshalWithChannel()
        {
            var mDevice = CreateMarshal();
            if (Channels != null)
            {
                foreach (var ch in Channels)
                {
                    var mChannel = ch.CreateMarshal(false);
                    mChannel.CoupledDevice = mDevice;
                    mDevice.Channels.Add(mChannel);
                }
            }

            return mDevice;
        }

        /// <summary>
        /// Переопределенный метод для сравнения двух объектов.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>true - данные равны, false - данные не равны</returns>
        public override bool Equals(object obj)
        {
            var device = obj as clDevice;
            if (device == null)
            {
                return false;
            }

            // Two devices with different Guids or names still compare equal when server, IP and
            // port match.
            return Server.Equals(device.Server) && Ip == device.Ip && Port == device.Port;
        }

        /// <summary>
        /// Combines the same fields Equals uses, plus the type. Devices with no IP all share the
        /// type hash. Changing Server, Ip or Port while the device is in a hashed collection leaves
        /// it under its old hash.
        /// </summary>
        public override int GetHashCode()
        {
            if (!string.IsNullOrEmpty(Ip))
            {
                return Server.GetHashCode() ^ Ip.GetHashCode() ^ Port.GetHashCode() ^ GetType().GetHashCode();
            }
            return GetType().GetHashCode();
        }

        /// <summary>
        /// The copy is shallow, so Channels, AddedServers, Onvif and Server are shared with the
        /// original.
        /// </summary>
        public clDevice Clone()
        {
            return (clDevice)MemberwiseClone();
        }
        #endregion
    }
}
