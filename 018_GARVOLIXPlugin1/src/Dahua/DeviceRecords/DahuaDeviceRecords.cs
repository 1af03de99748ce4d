/*
 * Searches a device's recordings and repackages a downloaded raw file. FindDeviceRecordsInternal
 * opens an SDK search for a channel and time range and reads results until FindNextFile returns
 * false. It converts each result into a DeviceRecordFile and closes the search handle in finally,
 * including on cancellation. DeviceRecordRePackInternal passes the raw path and output path to
 * DahuaRawVideoFileExporter.
 */
namespace GARVOLIX.Plugin1.Dahua.DeviceRecords
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    using GARVOLIX.PluginCore.Base.DeviceRecords;
    using GARVOLIX.PluginCore.Info;
    using GARVOLIX.PluginCore.Info.DeviceRecords;
    using GARVOLIX.PluginCore.Results;
    using GARVOLIX.PluginCore.Results.DeviceRecords;
    using GARVOLIX.Plugin1.Dahua.DeviceRecords.Helpers;
    using GARVOLIX.SdkWrapper.Dahua;

    internal sealed class DahuaDeviceRecords
        : BaseDeviceRecords<IDahuaDeviceExportRecordStream, IDahuaDeviceOnlineRecordStream, int>, IDahuaDeviceRecords
    {
        protected override List<DeviceRecordFile> FindDeviceRecordsInternal(int sessionId, FindRecordInfo findRecordInfo, CancellationToken token)
        {
            List<DeviceRecordFile> findedRecords = new List<DeviceRecordFile>();

            // The handle is opened before the try, so if FindFile itself throws there is no handle
            // and FindClose is not reached.
            int pFind = DhClient.FindFile(
                sessionId,
                findRecordInfo.ChannelNumber,
                RecordFileTypes.All,
                IntPtr.Zero,
                (NetTime)findRecordInfo.Start,
                (NetTime)findRecordInfo.Stop);

            try
            {
                DhNetRecordFileInfo recordFileInfo;

                while (DhClient.FindNextFile(pFind, out recordFileInfo))
                {
                    // Checked once per found file. On cancellation OperationCanceledException
                    // propagates after finally closes the search.
                    token.ThrowIfCancellationRequested();
                    // Every character of the array is copied, including any NUL padding after the
                    // name. The resulting string is not cut at the first NUL.
                    char[] tmp = new char[recordFileInfo.filename.Length];
                    Array.Copy(recordFileInfo.filename, tmp, recordFileInfo.filename.Length);

                    var filename = new string(tmp);
                    RecordEventType recordEventType = GetRecordEventType(recordFileInfo.recordFileType);

                    DeviceRecordFile dr = new DeviceRecordFile(
                       filename,
                       (DateTime)recordFileInfo.startTime,
                       (DateTime)recordFileInfo.endTime,
                       recordEventType,
                       recordFileInfo.size);

                    findedRecords.Add(dr);
                }
            }
            finally
            {
                DhClient.FindClose(pFind);
            }

            return findedRecords;
        }

        protected override RecordExporterInternalResult DeviceRecordRePackInternal(DeviceRecordExporterInfo exporterInfo, CancellationToken token)
        {
            DahuaRawVideoFileExporter exporter = new DahuaRawVideoFileExporter(exporterInfo.PathRaw);

            return exporter.Export(exporterInfo.PathToFistOutputFile, token);
        }

        /// <summary>
        /// Maps the SDK's numeric file type: 0 is frame, 1 is motion, 2 is input signal, and any
        /// other value is Unknown.
        /// </summary>
        private RecordEventType GetRecordEventType(byte recordFileType)
        {
            switch (recordFileType)
            {
                case 0:
                    return RecordEventType.Frame;

                case 1:
                    return RecordEventType.Motion;

                case 2:
                    return RecordEventType.InputSignal;

                default:
                    return RecordEventType.Unknown;
            }
        }
    }
}
