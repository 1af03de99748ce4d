/*
 * Plays a local recorded file to one retranslator client. Execute gets a streamer from
 * RetranslatorStreamFactory, chosen by the task's RTSP flag and starting at its position, starts
 * it, and reports the start result every second while the streamer runs. Stop and dispose messages
 * are handled the same way, by disposing the streamer; speed messages go straight to it. On
 * failure Execute stores an error result naming the task's retranslator id and rethrows.
 */
using System;
using System.Diagnostics;
using System.Threading;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator.Messages;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Retranslator.Factory;
using GARVOLIX.TaskServer.Retranslator.Factory.LocalFile;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Handlers.Nodes.Retranslator
{
    public class NodeServerLocalFileTaskServerHandler : ServerTaskHandlerBase<NodeServerLocalFileTask>
    {
        private BaseLocalFileStreamer _streamer;

        public override void Execute(NodeServerLocalFileTask task)
        {
            StartRetranslatorResult result = null;

            try
            {
                var stopwatch = new Stopwatch();
                stopwatch.Start();
                task.SetStartForTranslatorProgress();

                _streamer = RetranslatorStreamFactory.Create(task.IsRtsp, task.RecordFile, task.Position, task.RetranslatorId);

                // Unlike the device streamer, Start itself returns the result that is reported.
                result = _streamer.Start();

                // Polls IsStart once a second; the loop ends when the streamer reports it has
                // stopped.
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

                task.Result = new StartTranslatorTaskResult(Guid.Empty, 0, new System.Collections.Generic.List<RetranslatorId> { task.RetranslatorId },
                    result, true);

                Logger.Error(e.Message);
                Logger.Error(e.StackTrace);

                throw;
            }
        }

        /// <summary>
        /// If the factory threw, _streamer is null; the resulting exception is logged and the base
        /// handling still runs.
        /// </summary>
        public override void OnError(NodeServerLocalFileTask task)
        {
            try
            {
                _streamer.Dispose();
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }

            base.OnError(task);
        }

        public override bool HandleMessage(NodeServerLocalFileTask task, MarshalObjects.Tasks.TaskMsg.BpMsg msg)
        {
            StopTranslatorMsg stopMsg = msg as StopTranslatorMsg;

            if (stopMsg != null)
            {
                // A stop disposes the streamer, exactly like a dispose message.
                _streamer.Dispose();
                return true;
            }

            DisposeTranslatorMsg disposeMsg = msg as DisposeTranslatorMsg;
            if (disposeMsg != null)
            {
                _streamer.Dispose();

                return true;
            }

            ChangeSpeedTranslatorMsg changeSpeedMsg = msg as ChangeSpeedTranslatorMsg;

            if (changeSpeedMsg != null)
            {
                // The increase flag is passed through, and the streamer decides how to change
                // speed.
                _streamer.ChangeSpeed(changeSpeedMsg.IsIncrease);
                return true;
            }

            return base.HandleMessage(task, msg);
        }
    }
}
