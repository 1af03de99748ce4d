/*
 * Builds the Hik-specific device, connection, stream, channel, record-info and playback-record
 * objects behind the VendorFactory interface, each by direct construction. It is a singleton
 * reached through Instance. Imp ties it to the HikSdkImplementor singleton, whose Factory property
 * points back here. HikSdkImplementor.QueryRecordFiles calls CreateNetRecordFileInfo for each file
 * it keeps.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.SdkEntities.DeviceOriented.Dahua;
using GARVOLIX.SdkEntities.DeviceOriented.Hik;
using GARVOLIX.SdkWrapper.Hik;

namespace GARVOLIX.SdkEntities.DeviceOriented.HikVision
{
    /// <summary>
    /// Фабрика Hik-сущностей.
    /// </summary>
    public sealed class HikFactory : VendorFactory
    {
        /// <summary>
        /// Private, so the only instance comes from Singleton&lt;HikFactory&gt; through Instance.
        /// </summary>
        private HikFactory()
        {
        }

        /// <summary>
        /// Возвращает единственный экземпляр класса.
        /// </summary>
        public static HikFactory Instance
        {
            get { return Singleton<HikFactory>.Instance; }
        }

        public override SdkImplementor Imp
        {
            get { return HikSdkImplementor.Instance; }
        }

        public override Device CreateDevice(string ipAddress, int port, string userName, string password, Guid guid)
        {
            return new HikDevice(ipAddress, port, userName, password, guid);
        }

        /// <summary>
        /// Создает экземпляр подключения к устройству.
        /// </summary>
        /// <returns>Вендоро-производное подключение к устройству.</returns>
        public override DeviceConnection CreateConnection(Device device)
        {
            // The new connection subscribes to the device's Disconnect and Reconnect events in its
            // constructor. Each call therefore attaches another pair of handlers to the same
            // device.
            return new HikDeviceConnection(device);
        }

        public override Stream CreateStream(Channel channel, StreamTypes streamType)
        {
            return new HikStream(channel, streamType);
        }

        public override Channel CreateChannel(Device device, int channelNumber, Guid guid,
            StreamTypes recordStreamType, string nameStoredInDatabase = null)
        {
            // Mind the argument order: HikChannel's constructor takes the stored name before
            // recordStreamType, the reverse of this method's parameters.
            return new HikChannel(device, channelNumber, guid, nameStoredInDatabase, recordStreamType);
        }

        /// <summary>
        /// Создание экземпляра класса свойств записи.
        /// </summary>
        /// <param name="netRecordFileInfoObject">Ваендорная-производная от класса структуры со свойствами записи.</param>
        /// <returns>Экземпляр класса свойств записи.</returns>
        public override IMarshalNetRecordFileInfo CreateNetRecordFileInfo(object netRecordFileInfoObject,
            MarshalRecordEventType recordEventType = MarshalRecordEventType.Another)
        {
            try
            {
                // The argument arrives as object, so a boxed NetDvrFindDataV30 is cast back here.
                // Any other type raises InvalidCastException, which the catch turns into a null
                // result instead of letting it propagate.
                var fatStruct = (NetDvrFindDataV30)netRecordFileInfoObject;
                return new HikNetRecordFileInfo(fatStruct);
            }
            catch (InvalidCastException)
            {
                return null;
            }
        }

        /// <summary>
        /// Создание экземпляра воспроизводимой записи.
        /// </summary>
        /// <param name="netRecordFileInfo">Свойства записи.</param>
        /// <param name="coupledChannel">Коммутируемый канал.</param>
        /// <returns>Воспроизводимая запись.</returns>
        public override PlayBackDeviceRecord CreatePlayBackDeviceRecord(IMarshalNetRecordFileInfo netRecordFileInfo,
            Channel coupledChannel)
        {
            return new HikPlayBackDeviceRecord(netRecordFileInfo, coupledChannel);
        }
    }
}
