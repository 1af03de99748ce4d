/*
 * Looks up the device coupled to a channel and asks the vendor factory to repack a raw record file
 * into an output file. It blocks until the asynchronous repack finishes. A failed execute result
 * becomes a BusinessLogicException with its error; otherwise the repack result is returned.
 */
using System;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.PluginCore.Results.DeviceRecords;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.Exceptions;

namespace GARVOLIX.TaskServer.BusinessLogic.Archive.ArchivePackBuilder
{
    /// <summary>
    /// Класс экспорта
    /// </summary>
    public class ExportHelper
    {
        /// <summary>
        /// Выполнить экспорт
        /// </summary>
        /// <param name="channelGuid">Guid канала</param>
        /// <param name="rawPath">Путь входящего файла</param>
        /// <param name="filePath">Путь исходящего файла</param> 
        public RecordRePackResult Export(Guid channelGuid, string rawPath, string filePath)
        {
            var systemPerimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();
            MarshalChannel channel = systemPerimeter.GetChannel(channelGuid);
            MarshalDevice device = channel.CoupledDevice;

            IVendorFactory service = IoCServiceServer.Instance.Get<IVendorFactory>();
            var exportInfo = device.ToDeviceRecordExporterInfo(rawPath, filePath);
            // .Result blocks the calling thread until the vendor repack completes, so Export is
            // synchronous for its caller.
            RecordRePackResult result = service.DeviceRePackRecordAsync(device.VendorId, exportInfo, null).Result;
            if (!result.ExecuteResult.IsSuccess)
            {
                // Only the error from the execute result is carried into the exception.
                throw new BusinessLogicException(result.ExecuteResult.Error);
            }

            return result;
        }
    }
}
