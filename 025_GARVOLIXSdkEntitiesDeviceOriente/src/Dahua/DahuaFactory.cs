/*
 * Supplies the Dahua versions of the vendor-neutral objects: device, connection, stream, channel,
 * record info and playback record. It is a singleton behind Instance and always reports the
 * singleton DahuaSdkImplementor as its Imp. DahuaDevice.Login calls CreateConnection through this
 * factory.
 */
namespace GARVOLIX.SdkEntities.DeviceOriented.Dahua
{
    #region Using Directives

    using System;
    using System.Linq;

    using GARVOLIX.MarshalObjects.Marshal.Archive;
    using GARVOLIX.SdkWrapper;
    using GARVOLIX.SdkWrapper.Dahua;   

    #endregion

    public sealed class DahuaFactory : VendorFactory
    {
        /// <summary>
        /// With the constructor private, callers obtain the factory only through Instance.
        /// </summary>
        private DahuaFactory()
        {
        }

        public static DahuaFactory Instance
        {
            get
            {
                return Singleton<DahuaFactory>.Instance;
            }
        }

        #region Overrides of VendorFactory

        public override SdkImplementor Imp
        {
            get
            {
                return DahuaSdkImplementor.Instance;
            }
        }

        public override Device CreateDevice(string ipAddress, int port, string userName, string password, Guid guid)
        {
            return new DahuaDevice(ipAddress, port, userName, password, guid);
        }

        public override DeviceConnection CreateConnection(Device device)
        {
            return new DahuaDeviceConnection(device);
        }

        public override Stream CreateStream(Channel channel, StreamTypes streamType)
        {
            return new DahuaStream(channel, streamType);
        }

        public override Channel CreateChannel(Device device, int channelNumber, 
            Guid guid, StreamTypes recordStreamType, string nameStoredInDatabase = null)
        {
            // The argument order differs from this method's signature: DahuaChannel receives
            // nameStoredInDatabase before recordStreamType.
            return new DahuaChannel(device, channelNumber, guid, nameStoredInDatabase, recordStreamType);
        }

        /// <summary>
        /// Фабричный метод создания информации о записи, полученной с устройства.
        /// </summary>
        /// <param name="netRecordFileInfoObject">Упакованная информация о записи.</param>
        /// <param name="recordEventType">Тип записи (не используется).</param>
        /// <returns>Если объект не является информацией о записи устройства, то возвращается null.</returns>
        public override IMarshalNetRecordFileInfo CreateNetRecordFileInfo(object netRecordFileInfoObject, MarshalRecordEventType recordEventType = MarshalRecordEventType.Another)
        {
            try
            {
                // Only DhNetRecordFileInfo is accepted; any other object type raises
                // InvalidCastException, which is turned into null below. recordEventType is not
                // used, because DahuaNetRecordFileInfo derives the event type from the record
                // itself.
                var dhNetRecordFileInfo = (DhNetRecordFileInfo)netRecordFileInfoObject;

                var netRecordFileInfo = new DahuaNetRecordFileInfo(dhNetRecordFileInfo);

                return netRecordFileInfo;
            }
            catch (InvalidCastException)
            {
                return null;
            }
        }
        #endregion

        public override PlayBackDeviceRecord CreatePlayBackDeviceRecord(IMarshalNetRecordFileInfo netRecordFileInfo, Channel coupledChannel)
        {
            return new DahuaPlayBackDeviceRecord(netRecordFileInfo, coupledChannel);
        }
    }
}
