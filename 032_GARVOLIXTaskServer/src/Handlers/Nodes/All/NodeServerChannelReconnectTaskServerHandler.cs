/*
 * Handles a reconnect request for selected streams of one channel. For a device with RTSP enabled,
 * it only stops streaming on the in-process RTSP server for each requested stream type that the
 * channel has and whose RtspLink parses as a URI, then returns. Otherwise it asks the vendor
 * factory to reconnect those streams. Any exception is logged and rethrown as a
 * BusinessLogicException carrying only the original message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeAll;
using GARVOLIX.TaskServer.BusinessLogic.Helpers;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Domains.Factory;
using GARVOLIX.TaskServer.Retranslator.Factory;
using GARVOLIX.Utils.Logger;
using Streaming;

namespace GARVOLIX.TaskServer.Handlers.Nodes.All
{
    public class NodeServerChannelReconnectTaskServerHandler : ServerTaskHandlerBase<NodeServerChannelReconnectTask>
    {
        /// <summary>
        /// Основной метод обработчика переподключения потоков канала
        /// </summary>
        public override void Execute(NodeServerChannelReconnectTask task)
        {
            try
            {
                MarshalChannel mChannel = task.Channel;
                int vendorId = mChannel.CoupledDevice.VendorId;
                MarshalDevice mDevice = mChannel.CoupledDevice;
                List<MarshalStreamTypes> streamTypes = task.StreamTypes;

                // The RTSP path never reaches the vendor factory.
                if (mDevice.RtspEnabled)
                {
                    var rtsp = RtspStreamingServerSinglenton.Instance;

                    // With no RTSP server instance there is nothing to stop, and the task ends
                    // without an error.
                    if (rtsp == null)
                    {
                        // rtsp сервер не создан
                        return;
                    }

                    foreach (var streamType in streamTypes)
                    {
                        // A requested type that the channel has no stream for is skipped. If there
                        // are duplicates, the first stream of that type is used.
                        MarshalStream stream = mChannel.Streams.FirstOrDefault(s => s.Type == streamType);

                        if (stream != null)
                        {
                            Uri uri = null;

                            try
                            {
                                // A null or malformed link makes the Uri constructor throw, and
                                // that stream is skipped instead of failing the whole task.
                                uri = new Uri(stream.RtspLink);
                            }
                            catch (Exception)
                            {
                                continue;
                            }

                            rtsp.StopStreaming(uri);
                        }
                    }

                    return;
                }

                IVendorFactory factory = IoCServiceServer.Instance.Get<IVendorFactory>();

                // The factory's return value is not used. Only exceptions thrown during the call
                // itself reach the catch below.
                factory.ReconnectStreamAsync(vendorId, mDevice.ToReconnectToStreamInfo(mChannel.ChannelNumber, streamTypes,
                    mChannel.IsEnableAudio));
            }
            catch (Exception error)
            {
                Logger.Error(error.Message);
                // Only the message is carried over. The original exception type and stack trace
                // are not kept in the new exception.
                throw new BusinessLogicException(error.Message);
            }
        }
    }
}
