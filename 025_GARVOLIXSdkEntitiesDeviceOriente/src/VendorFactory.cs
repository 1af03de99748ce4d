/*
 * Abstract factory that each vendor implements to create its own devices, channels, connections,
 * streams and record objects, all sharing one SDK implementor.
 */
namespace GARVOLIX.SdkEntities.DeviceOriented
{
    #region Using Directives

    using System;

    using GARVOLIX.MarshalObjects.Marshal.Archive;
    using GARVOLIX.SdkWrapper;

    #endregion

    public abstract class VendorFactory
    {
        public abstract SdkImplementor Imp { get; } 

        public abstract Device CreateDevice(string ipAddress, int port, string userName, string password, Guid guid);

        public abstract Channel CreateChannel(Device device, int channelNumber, Guid guid, StreamTypes recordStreamType, string nameStoredInDatabase = null);

        public abstract DeviceConnection CreateConnection(Device device);

        public abstract Stream CreateStream(Channel channel, StreamTypes streamType);

        /// <summary>
        /// The Dahua implementation returns null for an object of the wrong type instead of
        /// throwing.
        /// </summary>
        public abstract IMarshalNetRecordFileInfo CreateNetRecordFileInfo(object netRecordFileInfoObject, MarshalRecordEventType recordEventType = MarshalRecordEventType.Another);

        public abstract PlayBackDeviceRecord CreatePlayBackDeviceRecord(IMarshalNetRecordFileInfo netRecordFileInfo, Channel coupledChannel);
    }
}
