/*
 * Runs one channel's recording thread for the life of the task and publishes its state to the
 * satellite status cache once a second. Execute creates a RecordingChannelThread, starts it with
 * the task's event, then loops until _isStarted is cleared. HandleMessage, which runs while that
 * loop continues, adds or stops events, restarts, or switches buffering. Its stop handlers clear
 * _isStarted once the thread is judged to have nothing left to record. OnError disposes the thread
 * and ends the loop, and Execute's finally writes a final state with no record types.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeRecording;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeRecording.Messages;
using GARVOLIX.TaskServer.ArchiveService.Recording.Interfaces;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingChannels;
using GARVOLIX.TaskServer.ArchiveService.Recording.RecordingStrategy;
using GARVOLIX.TaskServer.Core.Tasks;

namespace GARVOLIX.TaskServer.Handlers.Nodes.Recording
{
    public class NodeServerStartRecordTaskServerHandler : ServerTaskHandlerBase<NodeServerStartRecordTask>
    {
        /// <summary>
        /// Gives the elapsed time in every progress update. It is started in Execute and stopped
        /// after the loop.
        /// </summary>
        private readonly Stopwatch _stopwatch = new Stopwatch();

        private IRecordingChannelThread _thread;
        /// <summary>
        /// Condition of Execute's polling loop. It is cleared by OnError, by the exception path,
        /// and by stop messages whose result is true.
        /// </summary>
        private bool _isStarted;
        /// <summary>
        /// Kept so SetStreamType can update the task while messages are being handled.
        /// </summary>
        private NodeServerStartRecordTask _task;

        public override void Execute(NodeServerStartRecordTask task)
        {
            try
            {
                _stopwatch.Start();
                task.SetStartForRecordProgress();

                _task = task;

                // A stop message cannot clear this before the thread exists, because HandleMessage
                // returns false while _thread is null.
                _isStarted = true;

                _thread = new RecordingChannelThread(task.Channel, task.Folder, task.Channel.PreRecordSettings.IsEnabled,
                    task.IsNeedLog, task.RtspProxyPort, task.UseTcpBackendRtspStreaming, task.UseTcpForRecording);
                _thread.Start(task.Event);

                // Polls once a second, so the loop exits within about a second after _isStarted is
                // cleared.
                while (_isStarted)
                {
                    task.SetForRecordProgress(_stopwatch.Elapsed, _thread.IsRecording, _thread.IsError,
                        _thread.Channel.Guid, _thread.Path, _thread.Types);
                    SatelliteThreadStatusCache.Instance.Update(task.RecordProgressData);

                    Thread.Sleep(1000);
                }

                _stopwatch.Stop();
            }
            catch (Exception e)
            {
                // If the constructor threw, _thread is null here: no path and no types are recorded.
                _thread?.WriteErrorInLog(e.Message);
                // The error state reports IsRecording false and IsError true, so the cache shows
                // the channel as failed.
                _isStarted = false;

                task.SetForRecordProgress(_stopwatch.Elapsed, false, true, task.Channel.Guid, _thread?.Path ?? String.Empty,
                    _thread?.Types ?? new List<MarshalObjects.Marshal.Archive.MarshalRecordEventType>());
                SatelliteThreadStatusCache.Instance.Update(task.RecordProgressData);
            }
            finally
            {
                // The thread may already have been disposed by OnError or a DisposeEventsMsg; it
                // is disposed here again.
                _thread?.Dispose();
                // The channel's thread records nothing more: its last state says so, or the channel would stay recording
                // the types it last had (RecordingChannelHolder reads the channels' states from this cache).
                task.SetForRecordProgress(_stopwatch.Elapsed, false, task.RecordProgressData.IsError, task.Channel.Guid, _thread?.Path ?? String.Empty,
                    new List<MarshalObjects.Marshal.Archive.MarshalRecordEventType>());
                SatelliteThreadStatusCache.Instance.Update(task.RecordProgressData);
            }
        }

        /// <summary>
        /// The finally clears the loop flag even if Dispose throws, so Execute's loop still exits.
        /// </summary>
        public override void OnError(NodeServerStartRecordTask task)
        {
            try
            {
                _thread?.Dispose();
            }
            finally
            {
                _isStarted = false;
            }
        
            base.OnError(task);
        }

        /// <summary>
        /// Every message is refused with false until Execute has created the thread.
        /// </summary>
        public override bool HandleMessage(NodeServerStartRecordTask task, MarshalObjects.Tasks.TaskMsg.BpMsg msg)
        {
            if (_thread == null)
            {
                return false;
            }

            if (msg is AddEventMsg)
            {
                AddEventMsg addEventMsg = msg as AddEventMsg;

                // A further event is added by calling Start again on the running thread.
                _thread.Start(addEventMsg.ArchiveEvent);

                return true;
            }

            if (msg is StopEventMsg)
            {
                StopEventMsg stopEventMsg = msg as StopEventMsg;

                // The stream type is refreshed from the channel's record settings before stopping,
                // on both the thread and the task.
                SetStreamType(stopEventMsg.Channel);

                // A true result ends the task: _isStarted is cleared and Execute's loop exits on
                // its next check.
                bool result = _thread.Stop(stopEventMsg.ArchiveEvent);

                _isStarted = !result;

                return result;
            }

            if (msg is StopEventByTypeMsg)
            {
                StopEventByTypeMsg stopEventByTypeMsg = msg as StopEventByTypeMsg;

                SetStreamType(stopEventByTypeMsg.Channel);

                bool result = _thread.Stop(stopEventByTypeMsg.EventType, stopEventByTypeMsg.Date);

                _isStarted = !result;

                return result;
            }

            if (msg is RestartTypeMsg)
            {
                RestartTypeMsg restartMsg = msg as RestartTypeMsg;

                SetStreamType(restartMsg.Channel);

                _thread.Restart(restartMsg.Channel, restartMsg.EventType, restartMsg.RecordFolder);
                return true;
            }

            if (msg is StartWithBufferMsg)
            {
                StartWithBufferMsg mess = msg as StartWithBufferMsg;

                _thread.StartWithBuffer(mess.Channel);

                return true;
            }

            if (msg is StopWithBufferMsg)
            {
                _thread.StopWithBuffer();

                // && binds tighter than ||. For example, Types {} gives true, {Ordinary} gives
                // true, and {Ordinary plus one other} has Count 2 and gives false, so the task
                // keeps running.
                bool result = _thread.Types.Count == 0 ||
                              _thread.Types.Count == 1 && _thread.Types.Contains(MarshalObjects.Marshal.Archive.MarshalRecordEventType.Ordinary);

                _isStarted = !result;

                return result;
            }

            if (msg is DisposeEventsMsg)
            {
                // Disposes the thread but leaves _isStarted unchanged, so Execute's loop keeps
                // polling it.
                _thread.Dispose();

                return true;
            }

            return base.HandleMessage(task, msg);
        }

        /// <summary>
        /// Casts the integer RecordStreamType to the enum for the thread, and stores the raw
        /// integer on the task stored by Execute.
        /// </summary>
        private void SetStreamType(MarshalObjects.Marshal.Device.MarshalChannel mChannel)
        {
            int streamType = mChannel.RecordSettings.RecordStreamType;

            _thread.SetStreamType((MarshalObjects.Marshal.Device.MarshalStreamTypes)streamType);

            _task.SetStreamType(streamType);
        }
    }
}
