/*
 * Models an Xm recorder or camera on top of the generic Device base. Device attributes come from
 * the login structure of an XmDeviceConnection. Names and encoding come from configuration fetched
 * through the shared XmSdkImplementor, and the cached channel-name list is shared with XmChannel.
 * The implementor reports disconnects for all Xm devices, so each instance filters them by its own
 * address before it marks itself unavailable and starts reconnect attempts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.SdkWrapper;
using GARVOLIX.SdkWrapper.XM;

namespace GARVOLIX.SdkEntities.DeviceOriented.XM
#pragma warning restore 1591
{
	[Serializable]
	internal class XmDevice : Device
	{
		private SdkDeviceType _sdkDevType;
		/// <summary>
		/// Filled by GetChannelNames, then read and modified in place by XmChannel. It is null
		/// until that call.
		/// </summary>
		private List<string> _channelNames;
		private SdkConfigNormal _normalConfig;

		private SdkEncodeConfigAll _encodeConfig;
		private ConfigEncodeAbility _encodeAbility;
		#region Internal properties

		public SdkEncodeConfigAll EncodeConfigAll { get { return _encodeConfig; } }

		public ConfigEncodeAbility EncodeAbility {get { return _encodeAbility; }}

		public List<string> ChannelNames { get { return _channelNames; } }

		#endregion


		#region Constructors

        /// <summary>
        /// The implementor is shared, so each XmDevice receives every Xm disconnect and must filter
        /// them in OnDeviceDisconnect.
        /// </summary>
        public XmDevice(string ipAddress, int port, string userName, string password, Guid guid)
			: base(ipAddress, port, userName, password, guid)
		{ 
			((XmSdkImplementor)Imp).DeviceDisconnect += OnDeviceDisconnect;
		}

        private void OnDeviceDisconnect(object sender, XmDisconectEventArgs xmDisconectEventArgs)
        {
            // Matches on the IP text and the port. IsDisconnected stops a second report of the
            // same outage from repeating the status change and the reconnect start.
            if (xmDisconectEventArgs.Ip.ToString() == IP && xmDisconectEventArgs.Port == Port && !IsDisconnected)
            {
                Status = DeviceStatuses.NotAvailable;
                IsDisconnected = true;
                OnDisconnect();
                StartReconnectAttempts();
            }
        }

		#endregion


		protected override SdkImplementor Imp { get { return XmSdkImplementor.Instance; } }


		#region Implementation of Device

        public override MarshalVendor Vendor
        {
            get {
                return MarshalVendor.Xm;
            }
        }

        public override DeviceTypes DeviceType
        {
            get { return XmSdkImplementor.ConvertDeviceType(_sdkDevType); }
        }

        protected override string GetModelName()
        {
            return String.Empty;
        }

        protected override string GetDeviceName()
        {
            // The machine name is a NUL-padded char array, so only the text before the first NUL
            // is kept.
            return (new string(_normalConfig.sMachineName)).Split('\0')[0];
        }

        protected override bool IsAutorizationError(int error)
        {
            // SDK login error codes in this list count as authorization failures. -11303 is also
            // treated as a locked account below.
            return ((error == -11303)
                    || (error == -11302)
                    || (error == -11620)
                    || (error == -11301)
                    || (error == -11613)
                    || (error == -11803)
                    || (error == -11801)
                    || (error == -11800));
        }

        protected override bool IsDeviceAccountLockedError(int error)
        {
            return error == -11303;
        }

        protected override void FillDeviceAttributesFromConnectionStructures(DeviceConnection deviceConnection)
        {
            // A connection of another type leaves all attributes unchanged and starts no alarm
            // listening.
            var devConn = deviceConnection as XmDeviceConnection;
            if (devConn == null)
            {
                return;
            }
            AlarmInPortNum = (byte)(devConn.DvrDeviceInfo.byAlarmInPortNum);
            AlarmOutPortNum = (byte)(devConn.DvrDeviceInfo.byAlarmOutPortNum);
            // The channel count is the sum of iDigChannel and byChanNum, cast to a byte. For
            // example, 4 and 4 give 8.
            ChannelNum = (byte)(devConn.DvrDeviceInfo.iDigChannel + devConn.DvrDeviceInfo.byChanNum);
            _sdkDevType = devConn.DvrDeviceInfo.deviceTye;
            // After the attributes are copied, alarm listening starts on this connection;
            // XmDeviceConnection's own alarm subscription methods do nothing.
            Serial = Encoding.UTF8.GetBytes(devConn.DvrDeviceInfo.sSerialNumber);
            ((XmSdkImplementor)Imp).StartListenAlarmChannel(devConn);
        }

        public override List<string> GetChannelNames()
        {
            // Also caches the result so that XmChannel.GetName and SetName can use it. Names are
            // read through the first connection only.
            _channelNames = ((XmSdkImplementor)Imp).GetChannelNames(DeviceConnections.FirstOrDefault(), ChannelNum);
            return _channelNames;
        }

        protected override void GetDeviceSettings()
        {
            var devConn = DeviceConnections.FirstOrDefault();
            // The three reads run in order, so a wrapper exception skips the remaining reads and
            // keeps their previous values. The error is not reported to the caller.
            try
            { 
                _normalConfig = ((XmSdkImplementor)Imp).GetNormalConfig(devConn);
			    _encodeConfig = ((XmSdkImplementor) Imp).GetEncodeConfig(devConn);
            	_encodeAbility = ((XmSdkImplementor) Imp).GetEncodeAbility(devConn);
            } catch (GarvolixVssSdkWrapperException) { }
        }

        public override bool PtzEnabled
        {
            get { return false; }
        }

        public override VendorFactory Factory
        {
            get { return XmFactory.Instance; }
        }


        /// <summary>
        /// A flags value combining the main stream and the first extra stream.
        /// </summary>
        public override StreamTypes ExtraStreamNum
        {
            get {
                return  StreamTypes.MainStream | StreamTypes.ExtraStream1;
            }
        }

        #endregion

    }
}
