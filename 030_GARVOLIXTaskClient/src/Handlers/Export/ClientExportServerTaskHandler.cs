/*
 * Drives an export that the server performs and the client downloads. Execute creates a fresh
 * cancellation source and hands off to ExecuteInternal, which starts or restarts the server-side
 * ExportServerTask and polls it until it reports files or an error. It then streams each file into
 * the client directory under a free name and tells the server the export is finished. Dispatcher
 * messages cancel the shared token: a restart message only cancels, so the cancellation handler
 * re-enters Execute, while stop and remove messages first abort the server task and set _isStopped
 * so that no restart follows. Failures put a Failed result on the task and are reported to the
 * server task.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.DataStream;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Export;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;
using GARVOLIX.Task.Core.DiscoveryServers;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.TaskClient.Tasks.Export;
using GARVOLIX.TaskClient.Tasks.Export.Messages;
using GARVOLIX.TaskServer.Interface.DataStreaming;
using GARVOLIX.Utils.Helpers;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskClient.Handlers.Export
{
    public class ClientExportServerTaskHandler : TaskHandlerBase<ClientExportServerTask>
    {
        /// <summary>
        /// Started at the beginning of each ExecuteInternal run and stopped in its finally block.
        /// </summary>
        private Stopwatch _stopwatch;

        /// <summary>
        /// Kept across restarts so that a restart calls Restart on the same server task instead of
        /// creating a new one.
        /// </summary>
        private ExportServerTask _exportOnServerTask;
        /// <summary>
        /// Replaced on every Execute call, so CancelToken only affects the current run.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        /// <summary>
        /// Once set by a stop or remove message, it stays set for this handler instance, so later
        /// cancellations no longer restart the export.
        /// </summary>
        private bool _isStopped;

        public override void Execute(ClientExportServerTask task)
        {
            _tokenSource = new CancellationTokenSource();
            // On re-entry after a restart the existing server task is kept; only the first call
            // takes it from the client task.
            _exportOnServerTask = _exportOnServerTask ?? task.TaskServer;
            // Passing Execute as the restart action makes a cancelled run start over with a new
            // token source.
            ExecuteInternal(task, _tokenSource.Token, Execute);
        }

        /// <summary>
        /// Returns true for the three export control messages handled here; any other message goes
        /// to the base handler.
        /// </summary>
        public override bool HandleMessage(ClientExportServerTask task, BpMsg msg)
        {
            var msgExportRestart = msg as ExportRestartOnClientMsg;
            if (msgExportRestart != null)
            {
                // Restart only cancels and leaves _isStopped false, so the run's cancellation
                // handler calls Execute again.
                CancelToken();
                return true;
            }

            var msgExportOnClientStopMsg = msg as ExportStopOnClientMsg;
            if (msgExportOnClientStopMsg != null)
            {
                try
                {
                    if (_exportOnServerTask != null)
                    {
                        TaskDispatcher.Instance.AbortTask(_exportOnServerTask.Id);
                    }
                }
                finally
                {
                    // Set in finally so that stopping and cancelling still happen if aborting the
                    // server task throws.
                    _isStopped = true;
                    CancelToken();
                }
                return true;
            }

            var msgExportRemove = msg as ExportRemoveOnClientMsg;
            if (msgExportRemove != null)
            {
                try
                {
                    if (_exportOnServerTask != null)
                    {
                        // Unlike stop, this also removes the server task from the dispatcher.
                        TaskDispatcher.Instance.AbortAndRemoveTask(_exportOnServerTask);
                    }
                }
                finally
                {
                    _isStopped = true;
                    CancelToken();
                }
                return true;
            }

            return base.HandleMessage(task, msg);
        }

        /// <summary>
        /// Вариант без очереди задач
        /// </summary>
        /// <param name="task"></param>
        /// <param name="token"></param>
        /// <param name="onRestartAction"></param>
        private void ExecuteInternal(ClientExportServerTask task, CancellationToken token, Action<ClientExportServerTask> onRestartAction)
        {
            try
            {
                _stopwatch = new Stopwatch();
                _stopwatch.Start();

                ExportServerProgressData data;
                // Blocks until the server task reports files or an error, or until ten polls in a
                // row find no task. The returned server task is the one last seen by the
                // dispatcher.
                _exportOnServerTask = ExecuteServerSide(task, _exportOnServerTask, token, out data);

                // Checked again because cancellation may arrive after the last poll.
                token.ThrowIfCancellationRequested();

                // An empty file list without an error flag counts as a failure, the same as a
                // missing result.
                if (data == null || (!data.IsError && data.Files.Count == 0))
                {
                    throw new BusinessLogicException("Result export from server is null");
                }

                if (data.IsError)
                {
                    throw new BusinessLogicException(data.ErrorMessage);
                }

                foreach (var fileFrom in data.Files)
                {
                    var clientFileName = string.Empty;

                    try
                    {
                        token.ThrowIfCancellationRequested();

                        _exportOnServerTask.SendMessageBeginCopyFileFromServer();

                        // With a pack file name set, every file gets that name plus its own
                        // extension: name "export" and server file "a/b.mp4" give "export.mp4".
                        // Files sharing an extension are then kept apart by CreateNewFileIfExist.
                        var fileTo = task.PackInfo.FileName != null ? 
                            task.PackInfo.FileName + Path.GetExtension(fileFrom) : 
                            Path.GetFileName(fileFrom);

                        clientFileName = Path.Combine(task.Directory, fileTo);
                        clientFileName = CreateNewFileIfExist(clientFileName);
                        CopyFileFromServer(task, _exportOnServerTask, fileFrom, clientFileName, token);
                    }
                    catch (OperationCanceledException)
                    {
                        // A cancelled copy deletes the partial file in the background. Each
                        // remaining file then hits the token check inside this try and is skipped
                        // the same way, and the check after the loop throws to the outer handler.
                        System.Threading.Tasks.Task.Factory.StartNew(() => FileSystemHelper.DeleteFileOrDirectory(clientFileName, 50, error => Logger.Error(error)));
                    }
                    catch (Exception ex)
                    {
                        // Any other copy error is logged and rethrown, so the whole export fails
                        // in the outer handler instead of skipping one file.
                        Logger.Error(ex.Message);
                        Logger.Error(ex.StackTrace);
                        throw; //Cancel for task
                    }
                }

                token.ThrowIfCancellationRequested();
                // Sent only after every file is copied and no cancellation is pending.
                _exportOnServerTask.SendMessageFinish();

                //При окончании экспорта подождем 2 секунды, чтобы передать клиенту 100% прогресс из-за ошибки Инфрагистики
                Thread.Sleep(2 * 1000);
            }
            catch (OperationCanceledException)
            {
                // A cancelled run restarts through onRestartAction unless a stop or remove message
                // set _isStopped. The restart runs as a nested call on this thread.
                if (!_isStopped && onRestartAction != null)
                {
                    onRestartAction(task);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                Logger.Error(ex.StackTrace);

                // The failure is recorded on the client task together with the exception.
                task.Result = new BpResultData { 
                    ResultType = BpResultDataType.Failed, 
                    FatalException = ex
                };

                try
                {
                    if (_exportOnServerTask != null)
                    {
                        // The error is sent to the server task and followed by the same two-second
                        // pause as after a finish. An exception while sending is only logged, so
                        // it does not replace the original failure.
                        _exportOnServerTask.SendMessageError(ex.Message);
                        Thread.Sleep(2 * 1000);
                    }
                }
                catch (Exception exx)
                {
                    Logger.Error("Sending error message to server task produced exception: {0}", exx.Message);
                }
            }
            finally
            {
                _stopwatch.Stop();
            }
        }

        /// <summary>
        /// Streams one server file into a new client file in 10 MB chunks until the reported data
        /// size is reached; a stream that ends early fails the copy.
        /// </summary>
        private void CopyFileFromServer(ClientExportServerTask task, ExportServerTask serverTask, string serverFileName, string clientFileName, CancellationToken token)
        {
            const int bufferSize = 10 * (1024 * 1024); //10 Mb

            // The server file path identifies the data stream to request.
            var dataStreamId = new ArchiveExportId(serverFileName);
            var parameters = new DataStreamParams 
            {
                Id = dataStreamId
            };

            var serverMetadata = GetServerMetadata(task);
            // Opens the stream from the server found by the task's ServerId; GetServerMetadata
            // throws BusinessLogicException if that server is unknown.
            var result = ProcessManager.GetDataStreaming(serverMetadata).Get(parameters);
            
            try
            {
                var nextSendPingToExport = GetNextSendPingToExport();
                long progress = 0;

                var buffer = new byte[bufferSize];
                // FileMode.Create would overwrite, but the caller has already chosen a name that
                // does not exist. WriteThrough asks the OS to write each chunk through its cache
                // to disk.
                using (var file = new FileStream(clientFileName, FileMode.Create,
                                                   FileAccess.Write, FileShare.None,
                                                   bufferSize, FileOptions.WriteThrough))
                {
                    // A zero-byte read ends the copy; if fewer bytes than DataSize arrived, the
                    // truncated file is deleted below and the copy fails.
                    while (progress < result.Description.DataSize)
                    {
                        // Checked before each chunk, so cancellation takes effect within one 10 MB
                        // read; the partial file is left for the caller to delete.
                        token.ThrowIfCancellationRequested();

                        var count = result.Data.Read(buffer, 0, bufferSize);
                        if (count == 0)
                        {
                            break;
                        }
                        progress += count;
                        file.Write(buffer, 0, count);

                        //чтобы сервер не закрыл задачу, если от клиента долго нет сообщений
                        if (DateTime.Now >= nextSendPingToExport)
                        {
                            serverTask.SendClientActive();
                            // The next ping is timed from this one, so pings go out at most once
                            // every five seconds.
                            nextSendPingToExport = GetNextSendPingToExport();
                        }
                    }
                }

                if (progress < result.Description.DataSize)
                {
                    File.Delete(clientFileName);
                    throw new EndOfStreamException(string.Format("Server stream of {0} ended after {1} of {2} bytes", serverFileName, progress, result.Description.DataSize));
                }
            }
            finally
            {
                // In finally so the server stream is closed after cancellation or failure too.
                result.Data.Close();
                result.Data.Dispose();
                result = null;
            }
        }

        /// <summary>
        /// Returns the server task as last seen by the dispatcher and fills exportProgress with its
        /// latest RecordProgressData.
        /// </summary>
        private ExportServerTask ExecuteServerSide(ClientExportServerTask clientTask, ExportServerTask taskServer, CancellationToken token, out ExportServerProgressData exportProgress)
        {
            // An existing server task is restarted and given a second before polling; otherwise a
            // new one is built from the client task and started.
            if (taskServer != null)
            {
                taskServer.Restart();
                Thread.Sleep(1000);
            }
            else
            {
                var messageId = ClientParameters.GetClientId();
                var channelNameRecord = GetChannelName(clientTask.PackInfo);
                taskServer = new ExportServerTask(clientTask.ServerId, messageId, clientTask.Directory, channelNameRecord, clientTask.DateStarted, clientTask.PackInfo);
                taskServer.RunAsync();
                // Stored at once so that a stop or remove message arriving during polling can
                // abort it.
                _exportOnServerTask = taskServer;
            }

            var taskServerGuid = taskServer.Id;
            // The client task records the server task id, including after a restart.
            clientTask.ServerTaskId = taskServerGuid;

            var counter = 0;
            var nextSendPingToExport = GetNextSendPingToExport();

            exportProgress = new ExportServerProgressData();
            try
            {
                // Polls every 500 ms until files or an error are reported, or until ten polls in a
                // row find no task, which is about five seconds.
                while (!exportProgress.IsError && (exportProgress.Files == null || exportProgress.Files.Count == 0) && counter < 10)
                {
                    Thread.Sleep(500);
                    token.ThrowIfCancellationRequested();

                    taskServer = TaskDispatcher.Instance.GetTaskStatus(taskServerGuid) as ExportServerTask;
                    // A task that is Completed with an interrupted result is skipped without
                    // touching counter or progress, so polling continues.
                    if (taskServer != null && taskServer.Status == BpStatus.Completed && taskServer.Result.IsInterrupted)
                    {
                        //что-то пошло не так. нет прогресса с сервера, но задача на сервере снята с выполнения
                        continue;
                    }

                    //если задача вдруг перезапустилась и некоторое время не отдает прогресса
                    if (taskServer == null)
                    {
                        counter++;
                    }
                    else
                    {
                        exportProgress = taskServer.RecordProgressData;
                        // Any found task resets the miss count, even if it has no progress yet.
                        counter = 0;
                    }

                    //чтобы сервер не закрыл задачу, если от клиента долго нет сообщений
                    if (DateTime.Now >= nextSendPingToExport && taskServer != null)
                    {

                        taskServer.SendClientActive();
                        nextSendPingToExport = GetNextSendPingToExport();
                    }
                }
            }
            catch (OperationCanceledException)
            {
                if (taskServer != null)
                {
                    // On cancellation the server task is aborted and given up to a minute to stop
                    // before the exception is rethrown.
                    TaskDispatcher.Instance.AbortTask(taskServer.Id);
                    WaitStopped(taskServer.Id);
                }
                throw;
            }

            return taskServer;
        }

        /// <summary>
        /// Polls every 250 ms for up to 240 tries (60 seconds) until the task is gone or Completed;
        /// any exception ends the wait silently.
        /// </summary>
        private void WaitStopped(Guid taskId)
        {
            try
            {
                var counter = 0;
                while (counter < 4 * 60)
                {
                    Thread.Sleep(250);
                    var taskServer = TaskDispatcher.Instance.GetTaskStatus(taskId);
                    if (taskServer == null || taskServer.Status == BpStatus.Completed)
                    {
                        break;
                    }

                    counter++;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Inserts " (n)" before the extension until the name is free: if "clip.mp4" and "clip
        /// (1).mp4" exist, it returns "clip (2).mp4". A path with no file name part throws
        /// ArgumentException.
        /// </summary>
        private string CreateNewFileIfExist(string path)
        {
            var fileName = Path.GetFileName(path);
            var extension = Path.GetExtension(path);
            if (string.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentException();
            }
            var counter = 1;
            var newFileName = Path.GetFileNameWithoutExtension(fileName);
            while (File.Exists(path))
            {
                fileName = $"{newFileName} ({counter}){extension}";
                path = Path.Combine(Path.GetDirectoryName(path), fileName);
                counter++;
            }
            return path;
        }

        private ServerMetadata GetServerMetadata(ClientExportServerTask task) {
            var serverMetadata = ServerHolder.Instance.Get(task.ServerId);
            if (serverMetadata == null)
            {
                throw new BusinessLogicException("Server not found by serverId");
            }
            return serverMetadata;
        }

        private DateTime GetNextSendPingToExport() {
            return DateTime.Now.AddSeconds(5);
        }

        /// <summary>
        /// Takes the channel guid from the first fragment channel, the first archive event or the
        /// first device record, with later matches overriding earlier ones. It returns
        /// "DeviceName:ChannelName".
        /// </summary>
        private string GetChannelName(GARVOLIX.MarshalObjects.Marshal.Export.MarshalPackInfoBase packInfo) {
            var channelGuid = Guid.Empty;

            var packInfoFragment = packInfo as GARVOLIX.MarshalObjects.Marshal.Export.MarshalPackInfoFragments;
            if (packInfoFragment?.PackFragments != null) {
                channelGuid = packInfoFragment.ChannelGuids.FirstOrDefault();
            }

            var packInfoArchive = packInfo as GARVOLIX.MarshalObjects.Marshal.Export.MarshalLocalPackInfo;
            if (packInfoArchive?.ArchiveEvents != null && packInfoArchive.ArchiveEvents.Count > 0)
            {
                var archiveEvent = packInfoArchive.ArchiveEvents.FirstOrDefault();
                if (archiveEvent != null)
                {
                    channelGuid = archiveEvent.ChannelGuid;
                }
            }

            var packInfoDeviceArchive = packInfo as GARVOLIX.MarshalObjects.Marshal.Export.MarshalDevicePackInfo;
            if (packInfoDeviceArchive?.Records != null && packInfoDeviceArchive.Records.Count > 0)
            {
                var archiveEvent = packInfoDeviceArchive.Records.FirstOrDefault();
                if (archiveEvent != null)
                {
                    channelGuid = archiveEvent.ChannelGuid;
                }
            }

            var channel = SystemPerimeters.Instance.GetChannel(channelGuid);
            if (channel.CoupledDevice == null) {
                // The device found here is stored on the channel, so later calls reuse it.
                channel.CoupledDevice = SystemPerimeters.Instance.GetDevice(channel.DeviceGuid);
            }
            return $"{channel.CoupledDevice.Name}:{channel.Name}";
        }

        private void CancelToken()
        {
            // Repeated messages cancel only once, and a null source before the first Execute is
            // ignored.
            if (_tokenSource != null && !_tokenSource.IsCancellationRequested)
            {
                _tokenSource.Cancel();
            }
        }
    }
}
