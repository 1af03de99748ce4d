/*
 * Implements a channel on a Dahua device by reading and writing its configuration through
 * DahuaSdkImplementor over the device's first connection. The name and watermark setters follow
 * one pattern: read the current config, change a field, write it back, then read again and throw
 * EntitiesDeviceException if the device did not keep the value. The class also answers month
 * record queries from the SDK's per-day status and converts screen selections into centred PTZ
 * coordinates. It fixes the PTZ speed, preset and tour ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DhClient = GARVOLIX.SdkWrapper.Dahua.DhClient;
using DhdevChannelCfg = GARVOLIX.SdkWrapper.Dahua.DhdevChannelCfg;
using DhdevWatermarkCfg = GARVOLIX.SdkWrapper.Dahua.DhdevWatermarkCfg;
using NetRecordStatus = GARVOLIX.SdkWrapper.Dahua.NetRecordStatus;
using NetTime = GARVOLIX.SdkWrapper.Dahua.NetTime;
using RecordFileTypes = GARVOLIX.SdkWrapper.Dahua.RecordFileTypes;

namespace GARVOLIX.SdkEntities.DeviceOriented.Dahua
{
    public sealed class DahuaChannel : Channel
    {
        /// <summary>
        /// Null until first asked, then holds the device's answer for the life of this channel
        /// object.
        /// </summary>
        bool? _watermarkAbility;
        public DahuaChannel(Device device, int channelNumber, Guid guid, string nameStoredInDatabase, StreamTypes recStreamTypes ):
            base(device, channelNumber, guid, nameStoredInDatabase, recStreamTypes)
        {
        }

        internal DhdevChannelCfg GetChannelCfg()
        {
            // Every SDK call in this class uses the first connection of the coupled device; First
            // throws if the device has none.
            return ((DahuaSdkImplementor)Imp).GetChannelSettings(CoupledDevice.DeviceConnections.First(), ChannelNumber);
        }

        internal void SetChannelCfg(DhdevChannelCfg channelCfg)
        {
            ((DahuaSdkImplementor)Imp).SetChannelSettings(CoupledDevice.DeviceConnections.First(), ChannelNumber, channelCfg);
        }

        protected override string GetName()
        {
            string name = Imp.BytesToString(GetChannelCfg().ChName);
            return name;
        }

        protected override void SetName(string newName)
        {
            var channelCfg = GetChannelCfg();
                
            // The limit is the length of the fixed ChName buffer, compared against the string's
            // character count.
            int maxSize = channelCfg.ChName.Length;
            if ( newName.Length <= maxSize)
            {
                Imp.StringToBytes(newName, ref channelCfg.ChName);
                SetChannelCfg(channelCfg);
                // Name is read from the device again to confirm that the write was kept.
                if (Name != newName)
                {
                    throw new EntitiesDeviceException(string.Format("Не удалось задать параметр {0}", MethodBase.GetCurrentMethod().Name), CoupledDevice.IP, CoupledDevice.Port);
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("newName", "Длина имени канала не может быть больше " + maxSize + " символов");
            }
        }

        DhdevWatermarkCfg GetWatermarkSettings()
        {
            return ((DahuaSdkImplementor)Imp).GetWatermarkSettings(CoupledDevice.DeviceConnections.First(), ChannelNumber);
        }

        void SetWatermarkSettings(DhdevWatermarkCfg watermarkCfg)
        {
            ((DahuaSdkImplementor)Imp).SetWatermarkSettings(CoupledDevice.DeviceConnections.First(), ChannelNumber, watermarkCfg);
        }


        protected override SdkImplementor Imp
        {
            // Always the Dahua implementor, which is what lets the casts to DahuaSdkImplementor in
            // this class succeed.
            get {return DahuaSdkImplementor.Instance;  }
        }

        public override bool WatermarkEnabled
        {
            // Unsupported devices report false without reading the watermark settings.
            get { return WatermarkAbility && (GetWatermarkSettings().Enable!=0); }
            set
            {
                // On unsupported devices the write is skipped without an error.
                if(!WatermarkAbility)
                {
                    return;
                }
                var watermarkCfg = GetWatermarkSettings();
                watermarkCfg.Enable = value ? 1 : 0;
                SetWatermarkSettings(watermarkCfg);
                if (WatermarkEnabled != value)
                {
                    throw new EntitiesDeviceException(string.Format("Не удалось задать параметр {0}", MethodBase.GetCurrentMethod().Name), CoupledDevice.IP, CoupledDevice.Port);
                }
            }
        }

        public override string WatermarkText
        {
            get
            {
                if(!WatermarkAbility)
                {
                    return null;
                }
                return Imp.BytesToString(GetWatermarkSettings().LetterData);
            }
            set
            {
                if(!WatermarkAbility)
                {
                    return;
                }

                var watermarkCfg = GetWatermarkSettings();
                Imp.StringToBytes(value, ref watermarkCfg.LetterData);
                SetWatermarkSettings(watermarkCfg);
                // The text is read back from the device and compared with value; a mismatch
                // throws.
                if (WatermarkText != value)
                {
                    throw new EntitiesDeviceException(string.Format("Не удалось задать параметр {0}", MethodBase.GetCurrentMethod().Name), CoupledDevice.IP, CoupledDevice.Port);
                }
            }
        }

        public override bool WatermarkAbility
        {
            get
            {
                if(_watermarkAbility==null)
                {
                    // The device is asked only once per channel instance; later reads reuse the
                    // stored answer.
                    _watermarkAbility =
                        ((DahuaSdkImplementor)Imp).GetWatermarkAbility(CoupledDevice.DeviceConnections.First()).isSupportWM ==1;
                }
                return _watermarkAbility.Value;
            }
        }

        public override bool IsQuickMonthQueryCheckRecordsSupported
        {
            get { return true; }
        }

        public override IEnumerable<byte> QuickMonthQueryCheckRecords(DateTime dateTime)
        {
            var list = new List<byte>();
            try
            {
                NetRecordStatus recordStatus;
                DhClient.QueryRecordStatus(((DahuaDeviceConnection) CoupledDevice.DeviceConnections.First()).LoginId,
                                                  ChannelNumber, RecordFileTypes.ALL, (NetTime)dateTime, out recordStatus);
                // days has one flag per day slot, and index day maps to day number day+1. Example:
                // days[0] and days[14] equal to 1 give {1, 15}.
                for (byte day = 0; day < 32; day++)
                {
                    if (recordStatus.days[day] == 1)
                    {
                        list.Add((byte)(day + 1));
                    }
                }
            }
            catch
            {
                //something wrong with camera. Anyway we have to return the empty list
            }
                
            // If anything throws, the list is returned as far as it was filled; it is empty when
            // the query itself failed.
            return list;
        }

        /// <summary>
        /// Dahua channels answer month queries only through the quick path, as
        /// IsQuickMonthQueryCheckRecordsSupported is true; the single-day and slow queries return
        /// nothing.
        /// </summary>
        public override bool QueryCheckRecords(DateTime dateTime)
        {
            return false;
        }

        public override IEnumerable<byte> SlowMonthQueryCheckRecords(DateTime dateTime)
        {
            return new List<byte>();
        }

        protected override void GetSdkCoordinates(int leftFrameBorderX, int rightFrameBorederX, int topFrameBorderY, int bottomFrameBorderY, int wpfPointX1, int wpfPointY1, int wpfPointX2,
                                                  int wpfPointY2, out int xCenter, out int yCenter, out int zoom)
        {
            // A single-point click centres on that point and keeps zoom at 0.
            zoom = 0;
            if (wpfPointX1 == wpfPointX2 && wpfPointY1 == wpfPointY2)
            {
                xCenter = wpfPointX1;
                yCenter = wpfPointY1;
            }
            else
            {
                // Otherwise the centre is the midpoint of the selection, using integer division.
                xCenter = Math.Abs(wpfPointX2 - wpfPointX1)/2 + Math.Min(wpfPointX1, wpfPointX2);
                yCenter = Math.Abs(wpfPointY2 - wpfPointY1)/2 + Math.Min(wpfPointY1, wpfPointY2);
                // Zoom is the frame area divided by the selection area, set only when the
                // selection has both width and height. Example: for a frame 0..800 by 0..600, a
                // drag from (100,100) to (300,250) gives centre (200,175) and zoom 480000/30000 =
                // 16.
                if(wpfPointX1 != wpfPointX2 && wpfPointY1 != wpfPointY2)
                {
                    zoom = (rightFrameBorederX - leftFrameBorderX)*(bottomFrameBorderY - topFrameBorderY)/
                       (Math.Abs(wpfPointY2 - wpfPointY1)*(wpfPointX2 - wpfPointX1));
                }

            }

            // Rescales so that the frame centre becomes 0 and each border becomes ±8192.
            // Continuing the example: x = 16384*(200-400)/800 = -4096, and y = 16384*(175-300)/600
            // = -3413 after truncation.
            xCenter = 16384 * (xCenter - (rightFrameBorederX + leftFrameBorderX) / 2) / (rightFrameBorederX - leftFrameBorderX);
            yCenter = 16384 * (yCenter - (bottomFrameBorderY + topFrameBorderY) / 2) / (bottomFrameBorderY - topFrameBorderY);
        }

        public override bool PtzMouseControlEnbled
        {
            // Mouse-driven PTZ is offered exactly when PTZ itself is enabled.
            get { return PtzEnabled; }
        }

        public override byte MinPtzSpeed
        {
            // Fixed ranges for this channel type: PTZ speed 1 to 8, presets 1 to 80, tours 0 to 7.
            get { return 1; }
        }

        public override byte MaxPtzSpeed
        {
            get { return 8; }
        }

        public override int MinPesetIndex
        {
            get { return 1; }
        }

        public override int MaxPresetIndex
        {
            get { return 80; }
        }

        public override int MinTourIndex
        {
            get { return 0; }
        }

        public override int MaxTourIndex
        {
            get { return 7; }
        }
    }
}
