/*
 * Streams a device archive record to retranslator clients. Execute creates a streamer for the
 * device, channel, record and time, starts it, builds a result from its init bytes, endpoint and
 * the configured retranslator IP, and reports that result every second while the streamer runs.
 * Messages remove one client (stopping the streamer once it allows that), dispose it outright, or
 * change speed for file-based streamers. The close event unsubscribes and stops whichever streamer
 * raised it. On failure Execute stores an error result naming the task's retranslator id and
 * rethrows.
 */
using System;
using System.Diagnostics;
using System.Threading;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator.Messages;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Retranslator.Streamers;
using GARVOLIX.TaskServer.Retranslator.Streamers.Archive;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Handlers.Nodes.Retranslator
{
    public class NodeServerDeviceRecordTaskServerHandler : ServerTaskHandlerBase<NodeServerDeviceRecordTask>
    {
        private BaseStreamer _streamer;
        private bool _isStart;

        public override void Execute(NodeServerDeviceRecordTask task)
        {
            StartRetranslatorResult result = null;

            try
            {
                var stopwatch = new Stopwatch();
                stopwatch.Start();
                task.SetStartForTranslatorProgress();

                _streamer = RetranslatorStreamerFactory.CreateStreamer(task.Device, task.Channel, task.Record, task.Time);

                // Subscribed before Start, so a close raised during Start also reaches the
                // handler.
                _streamer.OnStreamerClosed += newStreamer_OnStreamerClosed;

                _streamer.Start();
                // The advertised IP comes from the current server's retranslator configuration,
                // not from the streamer's endpoint.
                result = new StartRetranslatorResult(_streamer.InitBytes, _streamer.IPEndPoint, ServerNodeParameters.Instance.CurrentServer.ConfigRetranslator.IP);

                // The loop ends when the streamer reports it is no longer started, whether after a
                // stop, a dispose or its own close.
                while (_streamer.IsStart)
                {
                    task.SetForTranslatorProgress(stopwatch.Elapsed, result, false);

                    Thread.Sleep(1000);
                }

                stopwatch.Stop();
            }
            catch (Exception e)
            {
                result = new StartRetranslatorResult(e.Message, true);

                // The error result lists only this task's retranslator id and is flagged as an
                // error.
                task.Result = new StartTranslatorTaskResult(Guid.Empty, 0, new System.Collections.Generic.List<RetranslatorId> {task.RetranslatorId},
                    result, true);

                Logger.Error(e.Message);
                Logger.Error(e.StackTrace);

                // throw; rethrows with the original stack after the result has been stored on the
                // task.
                throw;
            }
        }

        /// <summary>
        /// If the factory threw, _streamer is null; the resulting exception is logged here and the
        /// base handling still runs.
        /// </summary>
        public override void OnError(NodeServerDeviceRecordTask task)
        {
            try
            {
                StopForAll();
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }

            base.OnError(task);
        }

        public override bool HandleMessage(NodeServerDeviceRecordTask task, MarshalObjects.Tasks.TaskMsg.BpMsg msg)
        {
            StopTranslatorMsg stopMsg = msg as StopTranslatorMsg;

            if (stopMsg != null)
            {
                StopById(stopMsg);

                return true;
            }

            DisposeTranslatorMsg disposeMsg = msg as DisposeTranslatorMsg;

            if (disposeMsg != null)
            {
                StopForAll();

                return true;
            }

            ChangeSpeedTranslatorMsg changeSpeedMsg = msg as ChangeSpeedTranslatorMsg;

            if (changeSpeedMsg != null)
            {
                ChangeSpeed(changeSpeedMsg.IsIncrease);

                return true;
            }

            return base.HandleMessage(task, msg);
        }

        /// <summary>
        /// Removes one client and stops the streamer only when CanStop allows it. Unsubscribing
        /// first keeps the close handler from acting on this streamer afterwards.
        /// </summary>
        private void StopById(StopTranslatorMsg stopTranslatorMsg)
        {
            _streamer.RemoveClient(stopTranslatorMsg.RetranslatorId);

            if (_streamer.CanStop())
            {
                _isStart = false;

                _streamer.OnStreamerClosed -= newStreamer_OnStreamerClosed;
                _streamer.Stop();
            }
        }

        /// <summary>
        /// Disposes the streamer however many clients remain.
        /// </summary>
        private void StopForAll()
        {
            _isStart = false;

            _streamer.OnStreamerClosed -= newStreamer_OnStreamerClosed;
            _streamer.Dispose();
        }

        /// <summary>
        /// Only file-based streamers support speed changes. For others the message is still handled
        /// and returns true.
        /// </summary>
        private void ChangeSpeed(bool isIncrease)
        {
            FileBaseStreamer fileStreamer = _streamer as FileBaseStreamer;

            if (fileStreamer == null) return;

            if (isIncrease)
            {
                fileStreamer.IncreaseSpeed();
            }
            else
            {
                fileStreamer.DecreaseSpeed();
            }
        }

        #region events

        /// <summary>
        /// Acts on the sender, not on the field, so it stops exactly the streamer that raised the
        /// event.
        /// </summary>
        private void newStreamer_OnStreamerClosed(object sender, EventArgs e)
        {
            _isStart = false;
            BaseStreamer newStreamer = sender as BaseStreamer;

            if (newStreamer == null) return;
            newStreamer.OnStreamerClosed -= newStreamer_OnStreamerClosed;
            newStreamer.Stop();
        }

        #endregion
    }
}
