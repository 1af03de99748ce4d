/*
 * Channel type for this vendor. Recordings are looked up through HikClient's find-file calls, on
 * the login of the device's first connection. QueryCheckRecords checks a single day for any
 * recording. SlowMonthQueryCheckRecords walks every result for a month and collects the days
 * recordings start or stop on. The quick month query is reported as unsupported. PTZ speed, preset
 * and tour ranges are fixed constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.SdkWrapper.Hik;

namespace GARVOLIX.SdkEntities.DeviceOriented.HikVision
{
    public sealed class HikChannel : Channel
    {
        public HikChannel(Device device, int channelNumber, Guid guid, string nameStoredInDatabase, StreamTypes recStreamTypes) :
            base(device, channelNumber, guid, nameStoredInDatabase, recStreamTypes)
        {
        }

        protected override string GetName()
        {
            throw new NotImplementedException();
        }

        protected override void SetName(string newName)
        {
            throw new NotImplementedException();
        }

        protected override SdkImplementor Imp
        {
            get { return HikSdkImplementor.Instance; }
        }

        public override bool WatermarkEnabled { get; set; }

        public override string WatermarkText { get; set; }

        public override bool WatermarkAbility
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Reports false, so callers use SlowMonthQueryCheckRecords; the quick variant below only
        /// returns an empty list.
        /// </summary>
        public override bool IsQuickMonthQueryCheckRecordsSupported
        {
            get { return false; }
        }

        public override IEnumerable<byte> QuickMonthQueryCheckRecords(DateTime dateTime)
        {
            return new List<byte>();
        }

        /// <summary>
        /// Searches from 00:00:00 to 23:59:59 on the given date and returns true as soon as the
        /// first result is a found file; any other final result gives false.
        /// </summary>
        public override bool QueryCheckRecords(DateTime dateTime)
        {
            var ofd = new NetDvrFileCond
                          {
                              lChannel = ChannelNumber,
                              dwFileType = 255,
                              dwIsLocked = 255,
                              struStartTime = {dwYear = (uint) dateTime.Year, dwMonth = (uint) dateTime.Month, dwDay = (uint) dateTime.Day, dwHour = 0, dwMinute = 0, dwSecond = 0},
                              struStopTime = { dwYear = (uint) dateTime.Year, dwMonth = (uint) dateTime.Month, dwDay = (uint) dateTime.Day, dwHour = 23, dwMinute = 59, dwSecond = 59 }
                          };

            // Runs before the try, so an empty connection list throws here with no handle left to
            // close.
            int findHandle =
                HikClient.FindFile_V30(
                    ((HikDeviceConnection)CoupledDevice.DeviceConnections.First()).LoginId, ofd);

            try
            {
                var findData = new NetDvrFindDataV30();

                FindNextFileResult rez;
                // Polls without any delay while the search is still running.
                do
                {
                    rez = HikClient.FindNextFile_V30(findHandle, ref findData);
                } while (rez == FindNextFileResult.IsRunning);

                if (rez == FindNextFileResult.Success)
                {
                    return true;
                }
            }
            finally
            {
                HikClient.FindClose_V30(findHandle);

            }
            return false;
        }

        /// <summary>
        /// Builds the list of days in the given month that have recordings, in the order they were
        /// found. Exceptions are swallowed, so a failure returns only the days gathered so far,
        /// possibly none.
        /// </summary>
        public override IEnumerable<byte> SlowMonthQueryCheckRecords(DateTime dateTime)
        {
            var dates = new List<byte>();

            // Spans the whole month; DaysInMonth gives the last day, for example 29 for February
            // 2024.
            var ofd = new NetDvrFileCond
            {
                lChannel = ChannelNumber,
                dwFileType = 255,
                dwIsLocked = 255,
                struStartTime = { dwYear = (uint)dateTime.Year, dwMonth = (uint)dateTime.Month, dwDay = 1, dwHour = 0, dwMinute = 0, dwSecond = 0 },
                struStopTime = { dwYear = (uint)dateTime.Year, dwMonth = (uint)dateTime.Month, dwDay = (uint)DateTime.DaysInMonth(dateTime.Year, dateTime.Month), dwHour = 23, dwMinute = 59, dwSecond = 59 }
            };

            try
            {
                int findHandle =
                                HikClient.FindFile_V30(
                                    ((HikDeviceConnection)CoupledDevice.DeviceConnections.First()).LoginId, ofd);

                try
                {
                    bool isRunning = true;
                    // Each pass waits for one result. Any final code other than Success ends the
                    // loop, which covers the end of the results as well as errors.
                    while (isRunning)
                    {
                        FindNextFileResult rc;
                        var findData = new NetDvrFindDataV30();
                        do
                        {
                            rc = HikClient.FindNextFile_V30(findHandle, ref findData);
                        } while (rc == FindNextFileResult.IsRunning);

                        if (!(rc == FindNextFileResult.Success || rc == FindNextFileResult.IsRunning))
                        {
                            isRunning = false;
                            continue;
                        }

                        // Results with a zero year carry no usable time and are skipped.
                        if (findData.struStartTime.dwYear == 0 || findData.struStopTime.dwYear == 0)
                        {
                            continue;
                        }

                        var startDay = (byte)findData.struStartTime.dwDay;
                        var stopDay = (byte)findData.struStopTime.dwDay;
                        // Start and stop days are tested on their own, so a file that starts 31
                        // Jan and stops 1 Feb adds only day 1 to a February query. Contains keeps
                        // each day once.
                        if (findData.struStartTime.dwYear == dateTime.Year &&
                            findData.struStartTime.dwMonth == dateTime.Month && !dates.Contains(startDay))
                        {
                            dates.Add(startDay);
                        }

                        if (findData.struStopTime.dwYear == dateTime.Year &&
                            findData.struStopTime.dwMonth == dateTime.Month && !dates.Contains(stopDay))
                        {
                            dates.Add(stopDay);
                        }
                    }
                }
                finally
                {
                    HikClient.FindClose_V30(findHandle);
                }
            }
            catch
            {
            }

            return dates;
        }

        protected override void GetSdkCoordinates(int leftFrameBorderX, int rightFrameBorederX, int topFrameBorderY, int bottomFrameBorderY,
                                                  int wpfPointX1, int wpfPointY1, int wpfPointX2, int wpfPointY2, out int xCenter, out int yCenter,
                                                  out int zoom)
        {
            throw new NotImplementedException();
        }

        public override bool PtzEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// PTZ limits reported to callers: speed 1 to 7, presets 1 to 255, tours 1 to 32.
        /// </summary>
        public override byte MinPtzSpeed
        {
            get { return 0x01; }
        }

        public override byte MaxPtzSpeed
        {
            get { return 0x07; }
        }

        public override int MinPesetIndex
        {
            get { return 1; }
        }

        public override int MaxPresetIndex
        {
            get { return 255; }
        }

        public override int MinTourIndex
        {
            get { return 1; }
        }

        public override int MaxTourIndex
        {
            get { return 32; }
        }
    }
}
