/*
 * Lists a device's recordings for one channel and time range, and repacks raw exported files.
 * FindDeviceRecordsInternal queries the SDK once per event type, paging through results in a
 * reused unmanaged buffer of 100 structs and moving the search start past the last record found.
 * Each native struct becomes a DeviceRecordFile tagged with the event type that was queried.
 * DeviceRecordRePackInternal passes the raw path and output path to a helper and returns its
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

using GARVOLIX.PluginCore.Base.DeviceRecords;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.SdkWrapper.XM;

namespace GARVOLIX.Plugin4.XM.DeviceRecords
{
    internal sealed class XmDeviceRecords : BaseDeviceRecords<IXmDeviceExportRecordStream, IXmDeviceOnlineRecordStream, Int32>, IXmDeviceRecords
    {
        protected override List<DeviceRecordFile> FindDeviceRecordsInternal(Int32 sessionId, FindRecordInfo findRecordInfo, CancellationToken token)
        {
            var foundRecords = new List<DeviceRecordFile>();

            // Page size: the buffer holds this many structs and FindFile is asked for at most this
            // many.
            var countRecord = 100;
            var structSize = Marshal.SizeOf(typeof (H264DvrFileData));

            var findInfo = new H264DvrFindinfo();

            var eventTypes = GetRecordEventTypes();

            var lpH264DvrFileDatas = Marshal.AllocHGlobal(structSize*countRecord);
            // The walking pointer moves through the buffer, so the original address is kept for
            // FreeHGlobal.
            var lpH264DvrFileDatasStart = lpH264DvrFileDatas;
            try
            {
                foreach (var recordEventType in eventTypes)
                {
                    token.ThrowIfCancellationRequested();

                    // Only its effect on findInfo.nFileType is used; the return value is ignored.
                    GetSdkRecordFileType(recordEventType, ref findInfo);

                    // Channel and range are reset per event type because paging below advances
                    // startTime.
                    findInfo.nChannelN0 = findRecordInfo.ChannelNumber;
                    findInfo.startTime = (H264DvrTime) findRecordInfo.Start;
                    findInfo.endTime = (H264DvrTime) findRecordInfo.Stop;

                    var foundedRecordsCount = 0;
                    // Pages until a query returns nothing or the advanced start reaches the end
                    // time.
                    do
                    {
                        // FindFile writes up to countRecord structs at the buffer start and
                        // returns how many it wrote.
                        foundedRecordsCount = XmClient.FindFile(sessionId, ref findInfo, lpH264DvrFileDatas, countRecord);
                        for (var index = 0; index < foundedRecordsCount; index++)
                        {
                            token.ThrowIfCancellationRequested();

                            var h264DvrFileData = (H264DvrFileData) Marshal.PtrToStructure(lpH264DvrFileDatas, typeof (H264DvrFileData));
                            // Steps to the next struct in the buffer.
                            lpH264DvrFileDatas = IntPtr.Add(lpH264DvrFileDatas, structSize);

                            var deviceRecordFile = CreateDeviceRecordFile(h264DvrFileData, recordEventType);
                            foundRecords.Add(deviceRecordFile);
                        }

                        if (foundedRecordsCount > 0)
                        {
                            // The next page starts one second after the last record's end, e.g. an
                            // end of 10:15:30 gives 10:15:31; Last() is a record from this page.
                            findInfo.startTime = (H264DvrTime) foundRecords.Last().End.AddSeconds(1);
                        }

                        // Rewinds to the buffer start so the next page overwrites the same memory,
                        // e.g. 3 records move it back 3*structSize.
                        lpH264DvrFileDatas = IntPtr.Subtract(lpH264DvrFileDatas, structSize*foundedRecordsCount);
                    } while (foundedRecordsCount > 0 && (DateTime) findInfo.startTime < (DateTime) findInfo.endTime);
                }
            }
            finally
            {
                // Freed with the saved start address even if cancellation throws mid-page.
                Marshal.FreeHGlobal(lpH264DvrFileDatasStart);
            }

            return foundRecords;
        }

        protected override RecordExporterInternalResult DeviceRecordRePackInternal(DeviceRecordExporterInfo exporterInfo, CancellationToken token)
        {
            var xmRawVideoFileExplorer = new Helpers.XmRawVideoFileExplorter(exporterInfo.PathRaw);
            // Helpers.XmRawVideoFileExplorter reads exporterInfo.PathRaw and writes through Export
            // to PathToFistOutputFile.
            return xmRawVideoFileExplorer.Export(exporterInfo.PathToFistOutputFile, token);
        }

        /// <summary>
        /// Sets the SDK file type for one event type; any other type maps to ALL. Always returns 0.
        /// </summary>
        private int GetSdkRecordFileType(RecordEventType eventType, ref H264DvrFindinfo findInfo)
        {
            var result = 0;
            switch (eventType)
            {
                case RecordEventType.VIDEO_MOTION:
                    findInfo.nFileType = SdkFileType.VIDEO_MOTION;
                    break;
                case RecordEventType.VIDEO_SENSOR:
                    findInfo.nFileType = SdkFileType.VIDEO_SENSOR;
                    break;
                case RecordEventType.TIMING:
                    findInfo.nFileType = SdkFileType.TIMING;
                    break;
                case RecordEventType.MANUAL:
                    findInfo.nFileType = SdkFileType.MANUAL;
                    break;
                default:
                    findInfo.nFileType = SdkFileType.ALL;
                    break;
            }

            return result;
        }

        private IEnumerable<RecordEventType> GetRecordEventTypes()
        {
            // These four types define the separate queries, so ALL is never requested from this
            // list.
            var result = new List<RecordEventType>
                {
                    RecordEventType.VIDEO_MOTION,
                    RecordEventType.VIDEO_SENSOR,
                    RecordEventType.TIMING,
                    RecordEventType.MANUAL
                };

            return result;
        }

        private DeviceRecordFile CreateDeviceRecordFile(H264DvrFileData h264DvrFileData, RecordEventType eventType)
        {
            // Built from the whole char array of the struct.
            var fileName = new string(h264DvrFileData.sFileName);
            var start = (DateTime) h264DvrFileData.stBeginTime;
            var end = (DateTime) h264DvrFileData.stEndTime;
            // Integer division by 1024, e.g. 5000 becomes 4.
            var size = (UInt32) (h264DvrFileData.size/1024);

            return new DeviceRecordFile(fileName, start, end, eventType, size);
        }
    }
}
