/*
 * Implements start, stop and speed operations for an online record stream on a Sunell device, and
 * none of them sends a command to the device. Each one times itself with a stopwatch and returns a
 * success result echoing the request. On an exception it logs the message and returns a failed
 * result carrying that message. Start also hands back the inherited _guidStream.
 */
using System;
using System.Diagnostics;
using System.Threading;
using GARVOLIX.PluginCore.Base.DeviceRecords;
using GARVOLIX.PluginCore.Info.DeviceRecords;
using GARVOLIX.PluginCore.Results;
using GARVOLIX.PluginCore.Results.DeviceRecords;

namespace GARVOLIX.Plugin3.Sunell.DeviceRecords {
  internal class SunellDeviceOnlineRecordStream : BaseDeviceOnlineRecordStream<int>, ISunellDeviceOnlineRecordStream {
    #region Overrides of BaseDeviceOnlineRecordStream<int>

    protected override StartDeviceOnlineRecordResult StartInternal(int sessionId, StartDeviceOnlineRecordInfo downloadedInfo, CancellationToken token) {
      Stopwatch stopwatch = new Stopwatch();
      stopwatch.Start();

      try {
        var taskExecuteResult = new TaskExecuteResult(stopwatch.Elapsed);
        // Only the success result carries _guidStream; the failure result below is built without
        // it, so a caller gets no stream after an error.
        return new StartDeviceOnlineRecordResult(downloadedInfo, _guidStream, taskExecuteResult);
      } catch (Exception ex) {
        _logger.Error(ex.Message);
        var taskExecuteResult = new TaskExecuteResult(stopwatch.Elapsed, ex.Message);
        return new StartDeviceOnlineRecordResult(downloadedInfo, taskExecuteResult);
      } finally {
        stopwatch.Stop();
      }
    }

    protected override StopDeviceOnlineRecordResult StopInternal(StopDeviceOnlineRecordInfo stopInfo, CancellationToken token) {
      Stopwatch stopwatch = new Stopwatch();
      stopwatch.Start();

      try {
        // Stop has nothing on the device to release and just reports success with the time spent
        // so far.
        var taskExecuteResult = new TaskExecuteResult(stopwatch.Elapsed);
        return new StopDeviceOnlineRecordResult(stopInfo, taskExecuteResult);
      } catch (Exception ex) {
        _logger.Error(ex.Message);
        var taskExecuteResult = new TaskExecuteResult(stopwatch.Elapsed, ex.Message);
        return new StopDeviceOnlineRecordResult(stopInfo, taskExecuteResult);
      } finally {
        stopwatch.Stop();
      }
    }

    protected override SpeedDeviceOnlineRecordResult SetSpeedInternal(SpeedDeviceOnlineRecordInfo speedInfo, CancellationToken token) {
      Stopwatch stopwatch = new Stopwatch();
      stopwatch.Start();

      try {
        // Speed info is accepted as it is and echoed back; no range check is made here.
        var taskExecuteResult = new TaskExecuteResult(stopwatch.Elapsed);
        return new SpeedDeviceOnlineRecordResult(speedInfo, taskExecuteResult);
      } catch (Exception ex) {
        _logger.Error(ex.Message);
        var taskExecuteResult = new TaskExecuteResult(stopwatch.Elapsed, ex.Message);
        return new SpeedDeviceOnlineRecordResult(speedInfo, taskExecuteResult);
      } finally {
        stopwatch.Stop();
      }
    }

    #endregion
  }
}
