/*
 * Runs one online retranslation stream for a node task and keeps it alive while reporting
 * progress. Execute creates a streamer from the factory, starts it, then polls it once a second
 * until it stops. While it runs, HandleMessage can add or remove clients, change the speed or
 * stream type, or dispose it. OnFinish removes the task's own retranslator id and disposes the
 * streamer when CanStop allows. All three methods share the streamer and stream type fields.
 */
using System.Diagnostics;
using System.Threading;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator.Messages;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Retranslator;
using GARVOLIX.TaskServer.Retranslator.Factory;
using GARVOLIX.TaskServer.Retranslator.Factory.Online;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.TaskServer.Handlers.Nodes.Retranslator
{
    public class NodeServerStartOnlineTaskServerHandler : ServerTaskHandlerBase<NodeServerStartOnlineTask>
    {
        /// <summary>
        /// Null until Execute reaches the factory call, so HandleMessage and OnFinish both check
        /// for null before using it.
        /// </summary>
        private BaseOnlineChannelStreamer _streamer;
        /// <summary>
        /// This is the stream type sent with each progress report. It is set from the start info
        /// and replaced by ChangeStreamTypeMsg, so later reports in the polling loop carry the new
        /// type.
        /// </summary>
        private uint _streamType;

        public override void Execute(NodeServerStartOnlineTask task)
        {
            var s = new Stopwatch();
            s.Start();
            var startOnlineInfo = task.StartOnlineInfo;
            var retranslatorId = task.RetranslatorId;
            var device = startOnlineInfo.Channel.CoupledDevice;
            var channel = startOnlineInfo.Channel;

            _streamType = (uint)startOnlineInfo.StreamType;
            var isTcp = task.IsTcp;
            // Progress reports always name only the retranslator that started this task, even
            // after other clients are added through messages.
            var ids = new System.Collections.Generic.List<RetranslatorId> { retranslatorId };
            StartRetranslatorResult startTranslatorRes;
            try
            {
                task.SetStartForTranslatorProgress(channel.Guid, _streamType, ids);
                _streamer = RetranslatorStreamFactory.Create(device.RtspEnabled, startOnlineInfo, retranslatorId, isTcp);
                startTranslatorRes = _streamer.Start();

                // On each one-second pass, the streamer is disposed if CanStop reports true, and
                // progress is sent with the latest Start result and no error flag. The loop ends
                // only when IsStart reads false.
                while (_streamer.IsStart)
                {
                    if (_streamer.CanStop())
                    {
                        _streamer.Dispose();
                    }
                    task.SetForTranslatorProgress(s.Elapsed, channel.Guid, _streamType, ids, startTranslatorRes, false);
                    Thread.Sleep(1000);
                }
            }
            //При ошибки отсылаем с параметром HasError==true
            catch (System.Exception e)
            {
                // The failure replaces any earlier Start result, goes out as a final progress
                // report with the error flag set, is logged and is rethrown.
                startTranslatorRes = new StartRetranslatorResult(e.Message, true);
                task.SetForTranslatorProgress(s.Elapsed, channel.Guid, _streamType, ids, startTranslatorRes, true);
                Logger.Error(e.Message);
                Logger.Error(e.StackTrace);
                throw;
            }
            finally
            {
                if (_streamer != null)
                {
                    _streamer.Dispose();
                }
                s.Stop();
            }
        }

        public override void OnFinish(NodeServerStartOnlineTask task)
        {
            //Если в обрабатываемый таск произошло исключение необходимо корректно обработать остановку
            try
            {
                // Detaches this task's retranslator from a streamer that other clients may share,
                // and disposes it only while still started and CanStop allows. Errors are only
                // logged, so base.OnFinish always runs.
                if (_streamer != null)
                {
                    _streamer.RemoveClient(task.RetranslatorId);
                    if (_streamer.IsStart && _streamer.CanStop())
                    {
                        _streamer.Dispose();
                    }
                }
            }
            catch (System.Exception e)
            {
                Logger.Error(e.Message);
            }
            base.OnFinish(task);
        }

        public override bool HandleMessage(NodeServerStartOnlineTask task, GARVOLIX.MarshalObjects.Tasks.TaskMsg.BpMsg msg)
        {
            // Before Execute has created the streamer, every message is ignored and the method
            // returns true.
            if (_streamer == null)
            {
                return true;
            }

            var startTranslatorMsg = msg as StartTranslatorMsg;
            if (startTranslatorMsg != null)
            {
                _streamer.AddClient(startTranslatorMsg.RetranslatorId);
                return true;
            }
            var stopTranslatorMsg = msg as StopTranslatorMsg;
            if (stopTranslatorMsg != null)
            {
                _streamer.RemoveClient(stopTranslatorMsg.RetranslatorId);
                // Unlike the other messages, the return value depends on the streamer: after
                // removing the client it is whatever CanStop now reports.
                return _streamer.CanStop();
            }
            var killTranslatorMsg = msg as DisposeTranslatorMsg;
            if (killTranslatorMsg != null)
            {
                _streamer.Dispose();
                return true;
            }
            var changeSpeedTranslatorMsg = msg as ChangeSpeedTranslatorMsg;
            if (changeSpeedTranslatorMsg != null)
            {
                _streamer.ChangeSpeed(changeSpeedTranslatorMsg.IsIncrease);
                return true;
            }
            var changeStreamTypeMsg = msg as ChangeStreamTypeMsg;
            if (changeStreamTypeMsg != null)
            {
                _streamer.ChangeStream(changeStreamTypeMsg.StreamType);
                //Id _streamType in Channel is Dinamic, don't clear _streamType !!!
                _streamType = (uint)changeStreamTypeMsg.StreamType;
                task.StreamType = _streamType;
                return true;
            }
            else
            {
                return base.HandleMessage(task, msg);
            }
        }
    }
}
