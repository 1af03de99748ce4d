/*
 * Starts an export record session for a Sunell device without sending anything to the device,
 * returning a success result that echoes the request info.
 */
using System;
using System.Diagnostics;
using System.Threading;
using GARVOLIX.PluginCore.Base.DeviceRecords;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.DeviceRecords;

namespace GARVOLIX.Plugin3.Sunell.DeviceRecords {
  internal class SunellDeviceExportRecordStream : BaseDeviceExportRecordStream<int>, ISunellDeviceExportRecordStream {
    #region Overrides of BaseDeviceExportRecordStream<int>

    protected override StartDeviceExportRecordResult StartInternal(int sessionId, StartDeviceExportRecordInfo downloadedInfo, CancellationToken token) {
      Stopwatch stopwatch = new Stopwatch();
      stopwatch.Start();

      try {
        // Elapsed time is fixed at zero here, while the catch branch reports the stopwatch's
        // measured time together with the exception message.
        var taskExecuteResult = new TaskExecuteResult(TimeSpan.Zero);
        return new StartDeviceExportRecordResult(downloadedInfo, taskExecuteResult);
      } catch (Exception ex) {
        _logger.Error(ex.Message);
        var taskExecuteResult = new TaskExecuteResult(stopwatch.Elapsed, ex.Message);
        return new StartDeviceExportRecordResult(downloadedInfo, taskExecuteResult);
      } finally {
        stopwatch.Stop();
      }
    }

    #endregion
  }
}
