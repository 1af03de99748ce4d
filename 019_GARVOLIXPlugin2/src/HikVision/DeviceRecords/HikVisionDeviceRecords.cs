/*
 * Searches a device for recorded files in a time range and converts each match into a
 * DeviceRecordFile. FindDeviceRecordsInternal opens an SDK search on the converted channel and
 * pulls results one at a time until the SDK reports something other than a file. The search handle
 * is closed in a finally block, including on cancellation. CreateDeviceRecordFile turns the times,
 * size, name and type code of each SDK entry into the plugin's record, and GetRecordEventType maps
 * the type code.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GARVOLIX.Plugin2.HikVision.Settings;
using GARVOLIX.PluginCore;
using GARVOLIX.PluginCore.Base.DeviceRecords;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.SdkWrapper.Hik;
using GARVOLIX.Plugin2.HikVision.SessionAutorization;
using GARVOLIX.Plugin2.HikVision.Helpers;

namespace GARVOLIX.Plugin2.HikVision.DeviceRecords
{
    internal sealed class HikVisionDeviceRecords : BaseDeviceRecords<IHikVisionDeviceExportRecordStream, IHikVisionDeviceOnlineRecordStream, HikSessionId>, IHikVisionDeviceRecords
    {
        private readonly IChannelNumberConverter _channelConverter;

        public HikVisionDeviceRecords(IChannelNumberConverter channelConverter)
        {
            _channelConverter = channelConverter;
        }

        protected override List<DeviceRecordFile> FindDeviceRecordsInternal(HikSessionId sessionId, FindRecordInfo findRecordInfo, CancellationToken token)
        {
            var files = new List<DeviceRecordFile>();

            var start = findRecordInfo.Start;
            var stop = findRecordInfo.Stop;
            // The caller's channel number is converted to the SDK's numbering before the query.
            var channel = _channelConverter.ToSdkDeviceChannelNumber(findRecordInfo.DeviceInfo.Guid, findRecordInfo.ChannelNumber);

            var netDvrFileCond = new NetDvrFileCond
            {
                lChannel = channel, dwFileType = 0xff, dwIsLocked = 0xff,

                struStartTime =
                {
                    dwYear = (uint) (start.Year),
                    dwMonth = (uint) (start.Month),
                    dwDay = (uint) (start.Day),
                    dwHour = (uint) (start.Hour),
                    dwMinute = (uint) (start.Minute),
                    dwSecond = (uint) (start.Second)
                },

                struStopTime =
                {
                    dwYear = (uint) (stop.Year),
                    dwMonth = (uint) (stop.Month),
                    dwDay = (uint) (stop.Day),
                    dwHour = (uint) (stop.Hour),
                    dwMinute = (uint) (stop.Minute),
                    dwSecond = (uint) (stop.Second)
                }
            };

            // The search handle has to be released with FindClose_V30, and the finally block below
            // does this on every exit from the try block.
            int findHandle = HikClient.FindFile_V30((int)sessionId, netDvrFileCond);
            try
            {
                bool findNext = true;
                while (findNext)
                {
                    // Checked before each fetch, so cancellation throws OperationCanceledException
                    // between results and the files collected so far are discarded.
                    token.ThrowIfCancellationRequested();

                    var result = new NetDvrFindDataV30();
                    FindNextFileResult value = HikClient.FindNextFile_V30(findHandle, ref result);
                    switch (value)
                    {
                        case FindNextFileResult.NextFile:
                        // SearchLimited is treated like NextFile: the entry is kept and the loop
                        // continues.
                        case FindNextFileResult.SearchLimited:
                            // Entries whose start or stop year is 0 are skipped because DateTime
                            // cannot be built with year 0, and CreateDeviceRecordFile would throw
                            // on them.
                            if (result.struStartTime.dwYear != 0 && result.struStopTime.dwYear != 0)
                            {
                                DeviceRecordFile file = CreateDeviceRecordFile(result);
                                files.Add(file);
                            }
                            break;
                        default:
                            // Any other result, whether the end of the search or a failure, ends
                            // the loop, and the files gathered so far are returned.
                            findNext = false;
                            break;
                    }
                }
            }
            finally
            {
                HikClient.FindClose_V30(findHandle);
            }

            return files;
        }

        protected override RecordExporterInternalResult DeviceRecordRePackInternal(DeviceRecordExporterInfo exporterInfo, CancellationToken token)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The times are copied field by field, so a month, day or time value out of range throws
        /// ArgumentOutOfRangeException from the DateTime constructor and aborts the whole search.
        /// </summary>
        private DeviceRecordFile CreateDeviceRecordFile(NetDvrFindDataV30 netDvrFindDataV30)
        {
            var netDvrFindData = netDvrFindDataV30;

            var dateStart = new DateTime
            (
                (int) netDvrFindData.struStartTime.dwYear,
                (int) netDvrFindData.struStartTime.dwMonth,
                (int) netDvrFindData.struStartTime.dwDay,
                (int) netDvrFindData.struStartTime.dwHour,
                (int) netDvrFindData.struStartTime.dwMinute,
                (int) netDvrFindData.struStartTime.dwSecond
            );

            var dateStop = new DateTime
            (
                (int) netDvrFindData.struStopTime.dwYear,
                (int) netDvrFindData.struStopTime.dwMonth,
                (int) netDvrFindData.struStopTime.dwDay,
                (int) netDvrFindData.struStopTime.dwHour,
                (int) netDvrFindData.struStopTime.dwMinute,
                (int) netDvrFindData.struStopTime.dwSecond
            );

            uint fileSize = netDvrFindData.dwFileSize;
            // The SDK file name becomes the record's path.
            string filePath = netDvrFindData.sFileName;
            var type = GetRecordEventType(netDvrFindData.byFileType);

            var result = new DeviceRecordFile(filePath, dateStart, dateStop, type, fileSize);

            return result;
        }

        private RecordEventType GetRecordEventType(byte fileType)
        {
            byte b = fileType;
            // Codes 0 and 6 both map to Schedule, and any code not listed becomes Unknown rather
            // than failing.
            switch (b)
            {
                case 0:
                case 6:
                    return RecordEventType.Schedule;
                case 1:
                    return RecordEventType.Alarm;
                case 2:
                    return RecordEventType.MotionAlarm;
                default:
                    return RecordEventType.Unknown;
            }
        }
    }
}
