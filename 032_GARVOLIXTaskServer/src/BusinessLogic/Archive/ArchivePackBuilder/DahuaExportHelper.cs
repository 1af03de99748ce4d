/*
 * This helper does two steps for the builder. The first repacks a raw downloaded record into an
 * .avi through the vendor factory of the device coupled to the channel; it blocks on the
 * asynchronous result and throws on failure. The second builds one ffmpeg argument per .avi that
 * writes an .mpeg beside it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Domains.Factory;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder
{
    class DahuaExportHelper
    {
        public List<FFmpegArgument> GeneratePackAviToMpegArgs(List<string> aviFiles)
        {
            List<FFmpegArgument> ffmpgArgs = new List<FFmpegArgument>();

            foreach (var aviFile in aviFiles)
            {
                // The full file name is kept and ".mpeg" is appended, so "C:\out\abc.avi" becomes
                // "C:\out\abc.avi.mpeg".
                string tempFile = String.Format("{0}\\{1}.mpeg", Path.GetDirectoryName(aviFile), Path.GetFileName(aviFile));
                // Video and other streams are copied as they are, while audio is re-encoded to
                // mp2.
                string FFmpegArg = String.Format("-i \"{0}\" -codec copy -acodec mp2 \"{1}\"", aviFile, tempFile);
                FFmpegArgument ffmpgArg = new FFmpegArgument(FFmpegArg, tempFile, tempFile, null);
                ffmpgArgs.Add(ffmpgArg);
            }
            return ffmpgArgs;
        }

        public RecordRePackResult ConvertRecordFileToAviFiles(Guid channelGuid, string pathToRawFile, string exportFileTemplate)
        {
            // A template without ".avi" is treated as a directory, so "D:\exp" becomes
            // "D:\exp\<new guid>.avi".
            if (!exportFileTemplate.EndsWith(".avi"))
                exportFileTemplate = String.Format("{0}\\{1}.avi", exportFileTemplate, Guid.NewGuid());

            var systemPerimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();
            var channel = systemPerimeter.GetChannel(channelGuid);
            var device = channel.CoupledDevice;

            var vendorFactory = IoCServiceServer.Instance.Get<IVendorFactory>();

            DeviceRecordExporterInfo record = device.ToDeviceRecordExporterInfo(pathToRawFile, exportFileTemplate);

            // Waiting on Result blocks the calling thread, and an exception inside the task
            // surfaces wrapped in an AggregateException.
            RecordRePackResult result = vendorFactory.DeviceRePackRecordAsync(device.VendorId, record, null).Result;

            if (!result.ExecuteResult.IsSuccess)
            {
                // The vendor's error text becomes the message of the thrown exception.
                throw new Exception(result.ExecuteResult.Error);
            }
            return result;
        }
    }
}
