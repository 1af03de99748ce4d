using System.Collections.Generic;
using System.Threading;
using GARVOLIX.PluginCore.Base.DeviceRecords;
using GARVOLIX.PluginCore.Exceptions;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Results.DeviceRecords;

namespace GARVOLIX.Plugin3.Sunell.DeviceRecords {
  internal sealed class SunellDeviceRecords : BaseDeviceRecords<ISunellDeviceExportRecordStream, ISunellDeviceOnlineRecordStream, int>, ISunellDeviceRecords {
    #region Overrides of BaseDeviceRecords<ISunellDeviceExportRecordStream,ISunellDeviceOnlineRecordStream,int>

    /// <summary>
    /// Device-side search always returns an empty list, whatever the session or filter.
    /// </summary>
    protected override List<DeviceRecordFile> FindDeviceRecordsInternal(int sessionId, FindRecordInfo findRecordInfo, CancellationToken token) {
      return new List<DeviceRecordFile>();
    }

    /// <summary>
    /// Export downloads no raw data from a Sunell device, so there is nothing to repack: the
    /// request is refused and the base class reports it as a failed result.
    /// </summary>
    protected override RecordExporterInternalResult DeviceRecordRePackInternal(DeviceRecordExporterInfo exporterInfo, CancellationToken token) {
      throw new BusinessLogicException(PluginResource.SunellDeviceSettings_DeviceDoesNotSupportFeature);
    }

    #endregion
  }
}
