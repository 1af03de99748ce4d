/*
 * Creates the Xm-specific device, channel, connection, stream, record-info and playback objects
 * for the generic code, and exposes the shared XmSdkImplementor. DeviceManager reaches it through
 * Instance, which comes from the Singleton helper.
 */
using GARVOLIX.MarshalObjects.Marshal.Archive;
#pragma warning restore 1591
using GARVOLIX.SdkWrapper;
using GARVOLIX.SdkWrapper.XM;
using System;

namespace GARVOLIX.SdkEntities.DeviceOriented.XM
{
	public sealed class XmFactory : VendorFactory
	{
		#region Constructors

		private XmFactory()
		{
		}
 
		#endregion


		#region Properties
		/// <summary>
		/// The instance.
		/// </summary>
		public static XmFactory Instance
		{
			get { return Singleton<XmFactory>.Instance; }
		}

		public override SdkImplementor Imp
		{
			get { return XmSdkImplementor.Instance; }
		}

		#endregion

        #region Implementation of VendorFactory

        public override Device CreateDevice(string ipAddress, int port, string userName, string password, Guid guid)
        {
            return new XmDevice(ipAddress, port, userName, password, guid);  
        }

        /// <summary>
        /// The parameter order differs from XmChannel's constructor, so the name and stream type
        /// are swapped when passed on.
        /// </summary>
        public override Channel CreateChannel(Device device, int channelNumber, Guid guid, StreamTypes recordStreamType, string nameStoredInDatabase=null)
        {
            return new XmChannel(device, channelNumber, guid, nameStoredInDatabase, recordStreamType);
        }

        public override DeviceConnection CreateConnection(Device device)
        {
            return new XmDeviceConnection(device);            
        }

        public override Stream CreateStream(Channel channel, StreamTypes streamType)
        {
            return new XmStream(channel, streamType);
        }
        /// <summary>
        /// The object must be an H264DvrFileData; any other type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public override IMarshalNetRecordFileInfo CreateNetRecordFileInfo(object netRecordFileInfoObject, MarshalRecordEventType recordEventType = MarshalRecordEventType.Ordinary)
        {
            return new XmNetRecordFileInfo((H264DvrFileData)netRecordFileInfoObject, recordEventType);
        }
        public override PlayBackDeviceRecord CreatePlayBackDeviceRecord(IMarshalNetRecordFileInfo netRecordFileInfo, Channel coupledChannel)
        {
            return new XmPlayBackDeviceRecord(netRecordFileInfo, coupledChannel);
        }

        #endregion
    }
}
