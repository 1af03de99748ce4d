/*
 * Represents one channel of an Xm device. Its name lives in the device's cached channel-name list,
 * and renames are sent to the device as a full table of names through the first connection.
 * Encoding settings are read from the configuration that XmDevice loads, and SDK calls go through
 * the shared XmSdkImplementor. PTZ speed, preset and tour ranges are all reported as zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.SdkWrapper;
using GARVOLIX.SdkWrapper.XM;

namespace GARVOLIX.SdkEntities.DeviceOriented.XM
#pragma warning restore 1591
{
	public sealed class XmChannel : Channel
	{
		private const int MaxChannels = 64;
		/// <summary>
		/// Size of the title array sent to the SDK, and also the longest name length SetName
		/// accepts.
		/// </summary>
		private const int MaxChannelName = 64;

		#region Constructors

		#region Protected

		public XmChannel(Device device, int channelNumber, Guid guid, string nameStoredInDatabase, StreamTypes recordStreamType)
			: base(device, channelNumber, guid, nameStoredInDatabase, recordStreamType)
		{
		} 

		#endregion

		#endregion


		#region Internal Notifications - Overrides

		protected override string GetName()
		{
			// Reads the list filled by XmDevice.GetChannelNames, indexed by channel number. That
			// list must already be loaded for this to return a name.
			return ((XmDevice)CoupledDevice).ChannelNames[ChannelNumber];
		}

		protected override void SetName(string newName)
		{
			// SetChannelName takes the whole table, so every cached name is copied in alongside
			// the new one.
			var newChannelNames = new SdkChannelNameConfigAll {channelTitle = new FixedSizeString[MaxChannelName]};
			List<string> chNamesAll = ((XmDevice)CoupledDevice).ChannelNames;
			// The device's own list is changed in place, so GetName returns the new name for this
			// channel from then on.
			chNamesAll[ChannelNumber] = newName;
			for (int i = 0; i < chNamesAll.Count; i++)
			{
				// A name longer than MaxChannelName characters throws ArgumentOutOfRangeException
				// before anything is sent to the device.
				if (chNamesAll[i].Length > MaxChannelName)
				{
					throw new ArgumentOutOfRangeException();
				}
				newChannelNames.channelTitle[i] = new FixedSizeString(chNamesAll[i]);
			}
			((XmSdkImplementor)Imp).SetChannelName(((XmDevice)CoupledDevice).DeviceConnections.FirstOrDefault(), newChannelNames);
		}

		#endregion

		#region Internal Auxillary

		internal SdkConfigEncode GetChannelEncode()
		{
			var encodeConfigAll = ((XmDevice) CoupledDevice).EncodeConfigAll.vEncodeConfigAll;
			// When the device has no encode configuration array, a default structure is returned
			// instead of indexing into it.
			return encodeConfigAll == null ? new SdkConfigEncode() : encodeConfigAll[ChannelNumber];
		}

		#endregion

        #region Implementation of Channel

        protected override SdkImplementor Imp
        {
            get { return XmSdkImplementor.Instance; }
        }

	    /// <summary>
	    /// Watermark values are only stored on this object; nothing here passes them to the device.
	    /// </summary>
	    public override bool WatermarkEnabled { get; set; }
	    public override string WatermarkText { get; set; }
	    public override bool WatermarkAbility
	    {
	        get { throw new NotImplementedException(); }
	    }

	    public override bool IsQuickMonthQueryCheckRecordsSupported
	    {
	        get { throw new NotImplementedException(); }
	    }

	    public override IEnumerable<byte> QuickMonthQueryCheckRecords(DateTime dateTime)
	    {
	        throw new NotImplementedException();
	    }

	    public override bool QueryCheckRecords(DateTime dateTime)
	    {
	        throw new NotImplementedException();
	    }

	    public override IEnumerable<byte> SlowMonthQueryCheckRecords(DateTime dateTime)
	    {
	        throw new NotImplementedException();
	    }

	    /// <summary>
	    /// All PTZ limits are zero, which matches XmDevice.PtzEnabled returning false.
	    /// </summary>
	    public override byte MinPtzSpeed
        {
            get { return 0; }
        }

        public override byte MaxPtzSpeed
        {
            get { return 0; }
        }

        public override int MinPesetIndex
        {
            get { return 0; }
        }

        public override int MaxPresetIndex
        {
            get { return 0; }
        }

        public override int MinTourIndex
        {
            get { return 0; }
        }

        public override int MaxTourIndex
        {
            get { return 0; }
        }

        protected override void GetSdkCoordinates(int leftFrameBorderX, int rightFrameBorederX, int topFrameBorderY, int bottomFrameBorderY, int wpfPointX1, int wpfPointY1, int wpfPointX2, int wpfPointY2,
                                                  out int xCenter, out int yCenter, out int zoom)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
