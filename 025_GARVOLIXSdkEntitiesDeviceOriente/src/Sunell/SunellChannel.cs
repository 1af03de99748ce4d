/*
 * Represents a channel on a Sunell device whose channel-level features are mostly reported as
 * absent. The name comes from the device's channel name list, and SDK access goes through the
 * SunellSdkImplementor singleton. PTZ is reported disabled, with all speed, preset and tour bounds
 * at zero. Record checks report nothing: quick month queries are marked unsupported, both month
 * queries return empty lists, and the day check returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.SdkWrapper;

namespace GARVOLIX.SdkEntities.DeviceOriented.Sunell
{
    /// <summary>
    /// Канал вендора Sunell
    /// </summary>
    public sealed class SunellChannel : Channel
    {

        public SunellChannel(Device device, int channelNumber, Guid guid, string nameStoredInDatabase,
            StreamTypes recStreamTypes)
            : base(device, channelNumber, guid, nameStoredInDatabase, recStreamTypes)
        {
        }

        /// <summary>
        /// Takes the first entry of the device's channel names; SunellDevice always returns a
        /// one-item list, so First finds an element, which is an empty string when the stream name
        /// could not be read.
        /// </summary>
        protected override string GetName()
        {
            return CoupledDevice.GetChannelNames().First();
        }

        protected override void SetName(string newName)
        {
            throw new NotImplementedException();
        }

        protected override SdkImplementor Imp
        {
            get { return SunellSdkImplementor.Instance; }
        }


        /// <summary>
        /// Watermark values are only held in this object; nothing here sends them to the device.
        /// </summary>
        public override bool WatermarkEnabled { get; set; }

        public override string WatermarkText { get; set; }

        public override bool WatermarkAbility
        {
            get { throw new NotImplementedException(); }
        }

        public override bool IsQuickMonthQueryCheckRecordsSupported
        {
            get { return false;  }
        }

        public override IEnumerable<byte> QuickMonthQueryCheckRecords(DateTime dateTime)
        {
            return new List<byte>();
        }
        public override bool QueryCheckRecords(DateTime dateTime)
        {
            return false;
        }

        public override IEnumerable<byte> SlowMonthQueryCheckRecords(DateTime dateTime)
        {
            return new List<byte>();
        }

        protected override void GetSdkCoordinates(int leftFrameBorderX, int rightFrameBorederX, int topFrameBorderY,
                                                  int bottomFrameBorderY, int wpfPointX1, int wpfPointY1, int wpfPointX2,
                                                  int wpfPointY2, out int xCenter, out int yCenter, out int zoom)
        {
            throw new NotImplementedException();
        }

        public override bool PtzEnabled { get { return false; } }

        public override byte MinPtzSpeed { get { return 0; } }

        public override byte MaxPtzSpeed { get { return 0; } }

        public override int MinPesetIndex { get { return 0; } }

        public override int MaxPresetIndex { get { return 0; } }

        public override int MinTourIndex { get { return 0; } }

        public override int MaxTourIndex { get { return 0; } }
    }
}
