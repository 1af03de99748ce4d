/*
 * Creates the Sunell-specific device, connection, stream and channel objects for the common vendor
 * model, and exposes the shared SunellSdkImplementor. It is a singleton reached through
 * Singleton<SunellFactory>.Instance, and the private constructor leaves its creation to that
 * helper.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.SdkEntities.DeviceOriented.Sunell
{
    public sealed class SunellFactory : VendorFactory
    {
        // ReSharper disable UnusedMember.Local
        SunellFactory()
        // ReSharper restore UnusedMember.Local
        {
        }

        public static SunellFactory Instance
        {
            get { return Singleton<SunellFactory>.Instance; }
        }

        public override SdkImplementor Imp
        {
            get { return SunellSdkImplementor.Instance; }
        }

        /// <summary>
        /// Each call builds a new SunellDevice, which subscribes to the implementor's status event.
        /// </summary>
        public override Device CreateDevice(string ipAddress, int port, string userName, string password, Guid guid)
        {
            return new SunellDevice(ipAddress, port, userName, password, guid);
        }

        public override DeviceConnection CreateConnection(Device device)
        {
            return new SunellDeviceConnection(device);
        }

        public override Stream CreateStream(Channel channel, StreamTypes streamType)
        {
            return new SunellStream(channel, streamType);
        }

        /// <summary>
        /// The record stream type and the stored name are passed in a different order than this
        /// method takes them, to match the SunellChannel constructor.
        /// </summary>
        public override Channel CreateChannel(Device device, int channelNumber, Guid guid, StreamTypes recordStreamType, string nameStoredInDatabase = null)
        {
            return new SunellChannel(device, channelNumber, guid, nameStoredInDatabase, recordStreamType);
        }

        public override IMarshalNetRecordFileInfo CreateNetRecordFileInfo(object netRecordFileInfoObject, MarshalRecordEventType recordEventType = MarshalRecordEventType.Another)
        {
            throw new NotImplementedException();
        }

        public override PlayBackDeviceRecord CreatePlayBackDeviceRecord(IMarshalNetRecordFileInfo netRecordFileInfo, Channel coupledChannel)
        {
            throw new NotImplementedException();
        }
    }
}
