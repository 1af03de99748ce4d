/*
 * Builds marshalled devices from SDK devices, filling in which servers hold each device (from the
 * device repository, keyed by IP and port) and the configuration of the first of those servers.
 * Both services are fetched from the IoC container once, when the class is first used, so they
 * must be registered before any conversion runs. ChannelConverter calls CreateMarshalDevice for
 * each channel's coupled device, so repository lookups repeat for every converted channel.
 */
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.Repository.Interfaces.Devices;
using GARVOLIX.SdkEntities.DeviceOriented;
using GARVOLIX.TaskServer.BusinessLogic.Configs.Interfaces;
using GARVOLIX.Utils.Helpers;

namespace GARVOLIX.TaskServer.BusinessLogic.Converters
{
    internal static class DeviceConverter
    {
        private static readonly IDeviceRepository _deviceRepository =
            IoCServiceServer.Instance.Get<IDeviceRepository>();

        private static readonly IConfigServerImp _configServerImp =
            IoCServiceServer.Instance.Get<IConfigServerImp>();

        #region Methods

        /// <summary>
        /// Converts the device and then each of its channels. Every channel ends up pointing at
        /// this single parent object instead of the separate device copy that ChannelConverter
        /// built for it, and that copy is dropped.
        /// </summary>
        public static MarshalDevice ConvertToMarshal(this IDevice device)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(device, "device");
            MarshalDevice mDevice = CreateMarshalDevice(device);
            MarshalChannel mChannel;
            foreach (IChannel channel in device.Channels)
            {
                mChannel = channel.ConvertToMarshal();
                mChannel.CoupledDevice = mDevice;
                mChannel.DeviceGuid = mDevice.Guid;
                mDevice.Channels.Add(mChannel);
            }
            return mDevice;
        }

        /// <summary>
        /// Unlike ConvertToMarshal, this fills no channels and does no null check of its own, so
        /// device and device.Vendor must be non-null. DeviceType is stored twice: as its enum name
        /// and as its integer value.
        /// </summary>
        public static MarshalDevice CreateMarshalDevice(this IDevice device)
        {
            var mDevice = new MarshalDevice(null)
                {
                    Guid = device.DeviceGuid,
                    Name = device.Name,
                    AdditionDate = device.AdditionDate,
                    AlarmInPortNum = (int)device.AlarmInPortNum,
                    AlarmOutPortNum = (int)device.AlarmOutPortNum,
                    SerialNo = SdkImplementor.DefaultBytesToString(device.Serial),
                    Vendor = device.Vendor,
                    VendorId = device.Vendor.Id,
                    DeviceType = device.DeviceType.ToString(),
                    DeviceTypeId = (int)device.DeviceType,
                    Mac = device.Mac,
                    Port = device.Port,
                    Ip = device.IP,
                    ModelName = device.ModelName,
                    Login = device.UserName,
                    Password = device.Password,
                    Status = device.Status == DeviceStatuses.Connected ? MarshalDeviceStatuses.Connected : MarshalDeviceStatuses.NotAvailable,
                    AddedServers = _deviceRepository.GetServerIds(device.IP, device.Port)
                };
            // When the repository returns no server ids, FirstOrDefault passes the id type's
            // default value to GetByServerId.
            mDevice.Server = _configServerImp.GetByServerId(mDevice.AddedServers.FirstOrDefault());
            return mDevice;
        }

        #endregion
    }
}
