/*
 * Starts, stops and steers retranslations: live streams from a channel, archive files and
 * recordings held on a device. Each kind of retranslation runs as a node task, found through the
 * satellite task cache. Live starts hold a RetranslatorLocker keyed by channel and stream type. A
 * UDP start first tries to join a multicast task that already serves that channel and stream type,
 * and only creates a new NodeServerStartOnlineTask if none exists. Stop, speed and stream-type
 * changes find the task that lists the retranslator id and send it a message, waiting at most five
 * seconds. Shared state is a static registry of cancellation tokens for pending device-record
 * starts, the multicast group resolver, and the dispose flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.MarshalObjects.Marshal.Retranslator;
using GARVOLIX.MarshalObjects.Marshal.Retranslator.Nodes;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator;
using GARVOLIX.MarshalObjects.Tasks.Nodes.NodeTranslator.Messages;
using GARVOLIX.MarshalObjects.Tasks.Retranslator;
using GARVOLIX.MarshalObjects.Tasks.TaskMsg;
using GARVOLIX.MarshalObjects.Utils;
using GARVOLIX.MarshalObjects.WCF;
using GARVOLIX.Repository.Interfaces.Archive;
using GARVOLIX.Synchronization.Helpers;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.MultiNodes;
using GARVOLIX.TaskServer.Core.MultiNodes.Satellite;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Retranslator.Listeners.Udp.Helpers;
using GARVOLIX.TaskServer.Retranslator.Locker;
using GARVOLIX.TaskServer.BusinessLogic.Devices.Interfaces;
using GARVOLIX.TaskServer.BusinessLogic.EntitySystemPerimeter;
using GARVOLIX.TaskServer.Retranslator.Helpers;
using GARVOLIX.MarshalObjects.Wcf;
using ExceptionHelper = GARVOLIX.Synchronization.Helpers.ExceptionHelper;
using GARVOLIX.Utils.Logger;
using MarshalChannel = GARVOLIX.MarshalObjects.Marshal.Device.MarshalChannel;
using MarshalDevice = GARVOLIX.MarshalObjects.Marshal.Device.MarshalDevice;

namespace GARVOLIX.TaskServer.Retranslator
{
    public class RetranslatorService : IRetranslatorService, IDisposable
    {
        /// <summary>
        /// Resolves channels and devices by guid; taken from the IoC container when the instance is
        /// created.
        /// </summary>
        private readonly ISystemPerimeter _systemPerimeter = IoCServiceServer.Instance.Get<ISystemPerimeter>();
        /// <summary>
        /// Hands out UDP multicast groups and takes them back through ReleaseGroup; GetIp takes
        /// groups, and RealeseUdpMulticastIp and HukStartRetranslatorResult give them back.
        /// </summary>
        private readonly IMulticastGroupResolver _multicastGroupResolver = IoCServiceServer.Instance.Get<IMulticastGroupResolver>();
        /// <summary>
        /// Static, so every instance shares it: holds a cancellation token per retranslator id for
        /// device-record starts, which StopInternal cancels and which both the record start and
        /// StopInternal remove when they finish.
        /// </summary>
        private static readonly RetranslatorServiceTaskHelper _startingTasks = new RetranslatorServiceTaskHelper();
        /// <summary>
        /// Set only by Dispose; ChangeStream and the live StartInternal check it and return an
        /// error result instead of throwing.
        /// </summary>
        protected bool _isDisposed;
        /// <summary>
        /// Id of the current server node, given to every node task created here.
        /// </summary>
        private string ServerId
        {
            get { return ServerNodeParameters.Instance.CurrentServer.ServerId; }
        }

        /// <summary>
        /// locked true means the caller already holds the RetranslatorLocker for this channel and
        /// stream type, as ChangeStream does, so StartInternal does not take it again. Null
        /// arguments throw here; other failures come back as an error result.
        /// </summary>
        public StartRetranslatorResult Start(RetranslatorId retranslatorId, MarshalStartOnlineInfo startInfo, bool isTcp = true, bool locked = false)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(retranslatorId, "retranslatorId");
            ExceptionHelper.ThrowIfArgumentIsNull(startInfo, "startInfo");
            
            return StartInternal(retranslatorId, startInfo, isTcp, locked);
        }

        /// <summary>
        /// Runs the start on the thread pool and always passes locked false, so the start takes its
        /// own lock; unlike the record StartAsync it has no cancellation token.
        /// </summary>
        public Task<StartRetranslatorResult> StartAsync(RetranslatorId retranslatorId, MarshalStartOnlineInfo startInfo, bool isTcp = true)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(retranslatorId, "retranslatorId");
            ExceptionHelper.ThrowIfArgumentIsNull(startInfo, "startInfo");

            // isTcp is passed through, but locked is fixed to false because no caller-held lock
            // can span the pool thread.
            return Task<StartRetranslatorResult>.Factory.StartNew(() => StartInternal(retranslatorId, startInfo, isTcp, false));
        }

        public StartRetranslatorResult Start(RetranslatorId retranslatorId, MarshalStartFileInfo startInfo)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(retranslatorId, "retranslatorId");
            ExceptionHelper.ThrowIfArgumentIsNull(startInfo, "startInfo");

            // Plays an archive file by path from the given position; see the file overload of
            // StartInternal.
            return StartInternal(retranslatorId, startInfo.Path, startInfo.Positon);
        }

        public Task<StartRetranslatorResult> StartAsync(RetranslatorId retranslatorId, MarshalStartFileInfo startInfo)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(retranslatorId, "retranslatorId");
            ExceptionHelper.ThrowIfArgumentIsNull(startInfo, "startInfo");

            return Task<StartRetranslatorResult>.Factory.StartNew(() => StartInternal(retranslatorId, startInfo.Path, startInfo.Positon));
        }

        /// <summary>
        /// Uses CancellationToken.None, so a Stop for the same id cannot cancel this start; its
        /// finally still removes any registry entry for the id.
        /// </summary>
        public StartRetranslatorResult Start(RetranslatorId retranslatorId, MarshalStartRecordInfo startInfo)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(retranslatorId, "retranslatorId");
            ExceptionHelper.ThrowIfArgumentIsNull(startInfo, "startInfo");

            return StartInternal(retranslatorId, startInfo.Record, startInfo.Positon, CancellationToken.None);
        }

        public Task<StartRetranslatorResult> StartAsync(RetranslatorId retranslatorId, MarshalStartRecordInfo startInfo)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(retranslatorId, "retranslatorId");
            ExceptionHelper.ThrowIfArgumentIsNull(startInfo, "startInfo");
            // The token is registered before the work is queued, so a Stop that arrives before the
            // start can cancel it. If the token is cancelled before the delegate runs, StartNew
            // never runs it and StopInternal's finally clears the entry.
            var token = _startingTasks.CreateOrUpdate(retranslatorId);

            return Task<StartRetranslatorResult>.Factory.StartNew(() => StartInternal(retranslatorId, startInfo.Record, startInfo.Positon, token), token);
        }

        /// <summary>
        /// Synchronous stop: a null id throws to the caller.
        /// </summary>
        public void Stop(RetranslatorId retranslatorId)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(retranslatorId, "retranslatorId");
            
            StopInternal(retranslatorId);
        }

        /// <summary>
        /// Fire-and-forget: the task is not returned, so the caller cannot wait for the stop or see
        /// its errors, and the null check runs inside StopInternal on the pool thread.
        /// </summary>
        public void StopAsync(RetranslatorId retranslatorId)
        {
            System.Threading.Tasks.Task.Factory.StartNew(() => StopInternal(retranslatorId));
        }

        /// <summary>
        /// Sends ChangeSpeedTranslatorMsg with isIncrease true; nothing happens if no task holds
        /// the id.
        /// </summary>
        public void IncreaseSpeed(RetranslatorId retranslatorId)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(retranslatorId, "retranslatorId");
            ChangeSpeed(retranslatorId, true);
        }

        public void DecreaseSpeed(RetranslatorId retranslatorId)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(retranslatorId, "retranslatorId");
            ChangeSpeed(retranslatorId, false);
        }

        /// <summary>
        /// Switches a running live retranslator to the stream type in newOnlineInfo. The lock for
        /// the new channel and stream type is held for the whole switch, and the nested Start calls
        /// pass locked true so they do not take it again. Any exception, including the one thrown
        /// at the end, becomes an error result; oldOnlineInfo is not read.
        /// </summary>
        public StartRetranslatorResult ChangeStream(RetranslatorId retranslatorId, MarshalStartOnlineInfo oldOnlineInfo, MarshalStartOnlineInfo newOnlineInfo)
        {
            if (_isDisposed)
            {
                return new StartRetranslatorResult("disposed retranslator service", true);
            }

            try
            {
                using (var locker = new RetranslatorLocker(newOnlineInfo.Channel, newOnlineInfo.StreamType))
                {
                    return locker.Enter(token =>
                    {
                        // No live task holds this id, for example it is playing an archive or
                        // nothing: start afresh and mark the result as a stream change.
                        var nodeOnlineTask = GetTask(retranslatorId) as NodeServerStartOnlineTask;
                        if (nodeOnlineTask == null)
                        {
                            var answer = Start(retranslatorId, newOnlineInfo, true, true);

                            answer.IsChangeStream = true;

                            return answer;
                        }

                        MarshalChannel channel = _systemPerimeter.GetChannel(newOnlineInfo.Channel);

                        // RTSP devices: detach this id from the old task and start it again as
                        // TCP. isTcp true skips AddToExistUdp, so a new task is always created.
                        if (channel != null && channel.CoupledDevice.RtspEnabled)
                        {
                            var result = SendTaskMsg(nodeOnlineTask.Id, new StopTranslatorMsg(retranslatorId));

                            if (result == SendTaskMsgResult.Handled)
                            {
                                return Start(retranslatorId, newOnlineInfo, true, true);
                            }
                        }
                        else if (!nodeOnlineTask.IsTcp && nodeOnlineTask.ProgressData.RetranslatorIds.Count > 1)
                        {
                            // A UDP task shared by several retranslators cannot change its stream
                            // type without moving the others, so only this id is detached and
                            // restarted as UDP, which may join an existing multicast task of the
                            // new type.
                            var result = SendTaskMsg(nodeOnlineTask.Id, new StopTranslatorMsg(retranslatorId));

                            if (result == SendTaskMsgResult.Handled)
                            {
                                return Start(retranslatorId, newOnlineInfo, false, true);
                            }
                        }
                        else
                        {
                            // The task serves only this id or uses TCP: it is switched in place,
                            // and its stored start result is reused as the answer.
                            var result = SendTaskMsg(nodeOnlineTask.Id, 
                                new ChangeStreamTypeMsg(retranslatorId, (MarshalStreamTypes)newOnlineInfo.StreamType));

                            if (result == SendTaskMsgResult.Handled)
                            {
                                var answer = nodeOnlineTask.ProgressData.StartResult;

                                answer.IsChangeStream = true;

                                return answer;
                            }
                        }

                        // Reached when the chosen message was not Handled; the outer catch turns
                        // this into an error result carrying the resource text.
                        throw new BusinessLogicException(Resource.RetranslatorService_ThreadTypeNotChanged); 
                    });
                }
            }
            catch (Exception ex)
            {
                return new StartRetranslatorResult(ex.Message, true);
            }
        }

        #region HelpMethods

        /// <summary>
        /// Запускает трансляцию
        /// </summary>
        private StartRetranslatorResult StartInternal(RetranslatorId retranslatorId, MarshalStartOnlineInfo streamerInfo, bool isTcp = false, bool locked = false)
        {
            if (_isDisposed)
            {
                return new StartRetranslatorResult("disposed retranslator service", true);
            }

            try
            {
                // Stays null when locked is true; the finally disposes only a locker created here.
                RetranslatorLocker locker = null;
                if (!locked)
                {
                    locker = new RetranslatorLocker(streamerInfo.Channel, streamerInfo.StreamType);
                    locker.Enter();
                }

                try
                {
                    // UDP first tries to share an existing multicast task for the same channel and
                    // stream type; TCP always gets its own task.
                    if (!isTcp)
                    {
                        StartRetranslatorResult existUdpResult = AddToExistUdp(retranslatorId, streamerInfo);
                        if (existUdpResult != null)
                        {
                            return existUdpResult;
                        }
                    }

                    return StartNewRetranslator(retranslatorId, streamerInfo, isTcp);
                }
                finally
                {
                    if (!locked)
                    {
                        locker.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures to lock, join or start all come back as an error result, not as
                // exceptions.
                return new StartRetranslatorResult(ex.Message, true);
            }
        }

        private StartRetranslatorResult AddToExistUdp(RetranslatorId retranslatorId, MarshalStartOnlineInfo streamerInfo)
        {
            // Matches on channel guid and stream type only. The StartTranslatorMsg result is
            // ignored, and the task's stored start result is returned, so the new client gets the
            // same endpoint as the clients already attached.
            NodeServerStartOnlineTask nodeTask = GetTask(streamerInfo.Channel, (MarshalStreamTypes)streamerInfo.StreamType);

            if (nodeTask != null)
            {
                SendTaskMsg(nodeTask.Id, new StartTranslatorMsg(retranslatorId));
                return nodeTask.ProgressData.StartResult;
            }

            return null;
        }

        private StartRetranslatorResult StartNewRetranslator(RetranslatorId retranslatorId, MarshalStartOnlineInfo streamerInfo, bool isTcp)
        {
            MarshalChannel channel = _systemPerimeter.GetChannel(streamerInfo.Channel);

            // Looked up before the new task starts so that, after a successful start, the old task
            // holding the same id is told to stop it; this happens in the change-stream path.
            DynamicClientServerBizTask existingTask = GetTask(retranslatorId);//only for chanage stream

            // UDP gets a free multicast group; TCP gets this server's external address.
            string ip = GetIp(isTcp);
            // RTSP devices get a free TCP port between 20000 and 65535 whatever the transport;
            // otherwise UDP uses the configured port and TCP gets 0.
            int port = GetPort(isTcp, channel.CoupledDevice.RtspEnabled);
            // The backend transport setting is compared case-insensitively with "tcp"; any other
            // value selects false.
            var useTcp = ServerNodeParameters.Instance.RtspBackendStreamingTransport.ToLower() == "tcp";

            // Must run before the start info is built, so that the channel's streams already carry
            // their RTSP links.
            UpdateStreamRtsp(channel);

            var nodeStartInfo = new MarshalStartNodeOnlineInfo(channel.CoupledDevice, 
                                                channel, 
                                                (MarshalStreamTypes)streamerInfo.StreamType, 
                                                ip,
                                                port,
                                                useTcp);
            var nodeTask = new NodeServerStartOnlineTask(ServerId, nodeStartInfo, retranslatorId, isTcp);

            // Blocks until the node task reports its start result.
            var result = nodeTask.RunSync();

            if (result == null)
            {
                throw new Exception("StartRetranslatorResult is null");
            }

            if (!result.IsSuccessful)
            {
                return new StartRetranslatorResult(result.ErrorMessage, true);
            }

            // Counts only UDP live tasks on the returned address. If more than one is found, all
            // of them are disposed and the group is released, and the exception below becomes an
            // error result in StartInternal.
            if (HukStartRetranslatorResult(result.IPEndPoint.Address))
            {
                throw new Exception("StartRetranslatorResult is null");
            }

            
            if (existingTask != null)
            {
                StopInternal(existingTask, retranslatorId);//only for change stream
            }

            return result;
        }

        /// <summary>
        /// Acts only for RTSP-enabled devices. It loads the channel's streams from the store when
        /// there are none, then fills in RtspLink for each stream, changing the channel object
        /// passed in.
        /// </summary>
        private void UpdateStreamRtsp(MarshalChannel mChannel)
        {
            if (mChannel.CoupledDevice.RtspEnabled)
            {
                var channelImp = IoCServiceServer.Instance.Get<IChannelImp>();
                var rtspImp = IoCServiceServer.Instance.Get<IRtspImp>();

                if (mChannel.Streams == null ||
                    mChannel.Streams.Count == 0)
                {
                    mChannel.Streams = channelImp.LoadStreams(mChannel.Guid);
                }

                try
                {
                    foreach (var mStream in mChannel.Streams)
                    {
                        mStream.RtspLink = rtspImp.GetStreamRtspLink(mChannel.Guid, mStream.Type);
                    }
                }
                catch (InvalidOperationException e)
                {
                    // Logged at debug level and rethrown; StartInternal's catch turns it into an
                    // error result.
                    Logger.Debug("UpdateStreamRtsp exception: {0}", e.Message);
                    throw;
                }

            }
        }

        /// <summary>
        /// Запускает трансляцию архивного файла
        /// string path, DateTime position
        /// </summary>
        private StartRetranslatorResult StartInternal(RetranslatorId retranslatorId, string path, DateTime positon)
        {
            try
            {
                // Looks up the record file by name; a missing file becomes a
                // BusinessLogicException and then an error result.
                MarshalRecordFile recordFile = IoCServiceServer.Instance.Get<IRecordFileRepository>().FindByName(path);

                if (recordFile == null)
                {
                    throw new BusinessLogicException(String.Format("recordFile is null: {0}", path));
                }

                MarshalChannel channelMarshal = _systemPerimeter.GetChannel(recordFile.ChannelGuid);
                // Uses the channel's coupled device if there is one, otherwise fetches the device
                // by DeviceGuid.
                MarshalDevice device = channelMarshal.CoupledDevice ?? _systemPerimeter.GetDevice(channelMarshal.DeviceGuid);

                // The device's RTSP flag and vendor id are given to the file task along with the
                // position.
                var nodeTask = new NodeServerLocalFileTask(ServerId, recordFile, positon, retranslatorId, device.RtspEnabled, device.VendorId);

                return nodeTask.RunSync();
            }
            catch (Exception ex)
            {
                return new StartRetranslatorResult(ex.Message, true);
            }
        }

        /// <summary>
        /// Запускает трансляцию архивного файла устройства
        /// MarshalDeviceRecord record, TimeSpan positon
        /// </summary>
        private StartRetranslatorResult StartInternal(RetranslatorId retranslatorId, MarshalDeviceRecord record, TimeSpan positon, CancellationToken token)
        {
            try
            {
                // Uses the channel carried by the record if present, otherwise looks it up by
                // ChannelGuid.
                MarshalChannel channelMarshal = record.Channel ?? _systemPerimeter.GetChannel(record.ChannelGuid);
                MarshalDevice device = channelMarshal.CoupledDevice ?? _systemPerimeter.GetDevice(channelMarshal.DeviceGuid);

                var nodeTask = new NodeServerDeviceRecordTask(ServerId, device, channelMarshal, record, positon, retranslatorId);

                var answer = nodeTask.RunSync();
                // Cancellation is checked only after RunSync returns. A Stop during the run does
                // not interrupt RunSync, but it makes this call tear down the stream it just
                // started and report an error.
                token.ThrowIfCancellationRequested();
                return answer;
            }
            catch (OperationCanceledException ex)
            {
                // Finds the task that now holds the id and sends it a stop, which also releases a
                // UDP group if the stop is Handled.
                StopInternal(retranslatorId);
                return new StartRetranslatorResult(ex.Message, true);
            }
            catch (Exception ex)
            {
                return new StartRetranslatorResult(ex.Message, true);
            }
            finally
            {
                // Runs on every exit, so the registry never keeps an entry after its start has
                // finished.
                _startingTasks.Remove(retranslatorId);
            }
        }

        /// <summary>
        /// Останавливает трансляцию
        /// </summary>
        private void StopInternal(RetranslatorId retranslatorId)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(retranslatorId, "retranslatorId");
            try
            {
                // Cancels a pending device-record start first, so a start still inside RunSync
                // stops itself when it returns, even if no task yet lists the id.
                _startingTasks.Cancel(retranslatorId);
                DynamicClientServerBizTask task = GetTask(retranslatorId);
                if (task != null)
                {
                    StopInternal(task, retranslatorId);
                }
            }
            finally
            {
                _startingTasks.Remove(retranslatorId);
            }
        }

        /// <summary>
        /// A null task is ignored. The multicast group is released only when the stop message was
        /// Handled.
        /// </summary>
        private void StopInternal(DynamicClientServerBizTask task, RetranslatorId retranslatorId)
        {
            if (task != null)
            {
                SendTaskMsgResult result = SendTaskMsg(task.Id, new StopTranslatorMsg(retranslatorId));
                RealeseUdpMulticastIp(task, result);
            }
        }

        //Посылка сообщения об изменении скорости
        private void ChangeSpeed(RetranslatorId retranslatorId, bool isIncrease)
        {
            ExceptionHelper.ThrowIfArgumentIsNull(retranslatorId, "retranslatorId");
            var task = GetTask(retranslatorId);
            if (task != null)
            {
                // The send result is ignored; if no task holds the id, nothing is sent.
                SendTaskMsg(task.Id, new ChangeSpeedTranslatorMsg(retranslatorId, isIncrease));
            }
        }

        #region XHelpers

        /// <summary>
        /// Sends on a separate ThreadedTask and waits at most five seconds. If the task's server
        /// has satellite metadata, the message goes through that satellite's process dispatcher. If
        /// not, or if the task is not in the cache, it goes through the local TaskDispatcher. Any
        /// exception becomes NotReceived.
        /// </summary>
        private SendTaskMsgResult SendTaskMsg(Guid taskId, BpMsg msg)
        {
            var thread = new ThreadedTask<SendTaskMsgResult>(_ =>
                {
                    try
                    {
                        DynamicClientServerBizTask task = GetTask(taskId);
                        if (task != null)
                        {
                            SatelliteMetadata metadata = SatelliteHolder.Instance.GetByServerId(task.ServerId);
                            if (metadata != null)
                            {
                                return ServerNodeManager.GetProcessDispatcher(metadata).SendTaskMsg(taskId, msg);
                            }
                        }
                        return TaskDispatcher.Instance.SendTaskMsg(taskId, msg);
                    }
                    catch
                    {
                        return SendTaskMsgResult.NotReceived;
                    }
                }, null, "send retranslator meassage to satellite");

            thread.Start();
            thread.WaitFor(TimeSpan.FromSeconds(5));
            return thread.GetResult();
        }

        /// <summary>
        /// Takes a fresh list of the satellite task cache on each call, keeping only subclasses of
        /// DynamicClientServerBizTask (IsSubclassOf excludes the base type itself).
        /// </summary>
        private IEnumerable<DynamicClientServerBizTask> GetAllTasks()
        {
            return SatelliteTaskStatusCache.Instance.GetSatelliteTasks()
                .Where(data => data.Task.GetType().IsSubclassOf(typeof(DynamicClientServerBizTask)))
                .Select(data => (DynamicClientServerBizTask)data.Task)
                .ToList();
        }

        private DynamicClientServerBizTask GetTask(Guid taskId)
        {
            // Finds a task by its id; returns null when no cached task matches.
            return GetAllTasks().FirstOrDefault(t => t.Id == taskId);
        }

        private DynamicClientServerBizTask GetTask(RetranslatorId retranslatorId)
        {
            // Search order is live, then device record, then local file; the first task whose
            // RetranslatorIds contains the id wins, and null entries are skipped.
            NodeServerStartOnlineTask onlineTask = GetAllTasks()
                .OfType<NodeServerStartOnlineTask>()
                .FirstOrDefault(t => t.ProgressData != null
                                     && t.ProgressData.RetranslatorIds != null &&
                                     t.ProgressData.RetranslatorIds.Any(r => r != null && r.Equals(retranslatorId)));

            if (onlineTask != null)
            {
                return onlineTask;
            }

            NodeServerDeviceRecordTask deviceTask = GetAllTasks()
                .OfType<NodeServerDeviceRecordTask>()
                .FirstOrDefault(t => t.ProgressData != null
                                     && t.ProgressData.RetranslatorIds != null &&
                                     t.ProgressData.RetranslatorIds.Any(r => r != null && r.Equals(retranslatorId)));

            if (deviceTask != null)
            {
                return deviceTask;
            }

            NodeServerLocalFileTask fileTask = GetAllTasks()
                .OfType<NodeServerLocalFileTask>()
                .FirstOrDefault(t => t.ProgressData != null
                                     && t.ProgressData.RetranslatorIds != null &&
                                     t.ProgressData.RetranslatorIds.Any(r => r != null && r.Equals(retranslatorId)));

            if (fileTask != null)
            {
                return fileTask;
            }

            // The id is not held by any cached task of the three kinds.
            return null;
        }

        private NodeServerStartOnlineTask GetTask(Guid channelGuid, MarshalStreamTypes streamType)
        {
            // Returns the first live task on this channel and stream type, comparing the enum as
            // uint, whatever its transport.
            return GetAllTasks()
                .OfType<NodeServerStartOnlineTask>()
                .FirstOrDefault(t => t.ProgressData != null && t.ProgressData.Channel == channelGuid && t.ProgressData.StreamType == (uint)streamType);
        }

        #endregion

        private string GetIp(bool isTcp)
        {
            if (!isTcp)
            {
                // For UDP, re-resolves the group while a UDP live task already uses it, at most
                // 256 more times (i from 0 to 255). If every attempt is taken, the last address
                // resolved is returned anyway.
                string ip = _multicastGroupResolver.ResolveGroup().ToString();

                for (int i = 0; i <= 255; i++)
                {
                    if (!GetMulticastRetranslatorTasks(IPAddress.Parse(ip)).Any())
                        break;
                    
                    ip = _multicastGroupResolver.ResolveGroup().ToString();
                }

                return ip;
            }

            // For TCP, the configured retranslator IP is matched against the machine's external
            // addresses and their subnet masks by GetServerIp.
            string ipAddress = ServerNodeParameters.Instance.CurrentServer.ConfigRetranslator.IP;
            List<string> networkAddresses = IPAddressExtensions.GetAllExternalNetworkAddress();
            List<MarshalServerIp> networkParams = networkAddresses.Select(ip => new MarshalServerIp(ip, IPAddressExtensions.GetSubnetMask(ip))).ToList();
            return MarshalObjects.WCF.WCFAutomationHelper.GetServerIp(ipAddress, networkParams);
        }

        private int GetPort(bool isTcp, bool forRtspProxy = false)
        {
            if (forRtspProxy)
            {
                // Searches TCP ports from 20000 up to 65535.
                return GARVOLIX.TaskServer.Helpers.FreePortLocator.GetFreeTcpPort(20000, UInt16.MaxValue);
            }
            else if (!isTcp)
            {
                return ServerNodeParameters.Instance.CurrentServer.ConfigRetranslator.Port;
            }
            return 0;
        }

        private void RealeseUdpMulticastIp(DynamicClientServerBizTask task, SendTaskMsgResult result)
        {
            // A stop that was not Handled keeps the group, so a task that may still be streaming
            // does not lose its address.
            if (result != SendTaskMsgResult.Handled)
            {
                return;
            }

            var nodeOnlineTask = task as NodeServerStartOnlineTask;
            if (nodeOnlineTask != null)
            {
                StartTranslatorProgressData pd = nodeOnlineTask.ProgressData;
                // Only a UDP live task with a start result holds a multicast group to give back.
                if (pd != null && pd.StartResult != null && !pd.StartResult.IsTcp)
                {
                    _multicastGroupResolver.ReleaseGroup(pd.StartResult.IPEndPoint.Address);
                }
            }
        }

        //Проверки на предмет существующего udp multicast IP
        private bool HukStartRetranslatorResult(IPAddress multicastIpAddress)
        {
            // With zero or one UDP live task on the address it does nothing and returns false.
            // With two or more, it sends DisposeTranslatorMsg to each of them, releases the group
            // and returns true.
            List<NodeServerStartOnlineTask> multicastTasks = GetMulticastRetranslatorTasks(multicastIpAddress);
            if (multicastTasks.Count > 1)
            {
                foreach (var nodeTask in multicastTasks)
                {
                    SendTaskMsg(nodeTask.Id, new DisposeTranslatorMsg());
                }

                _multicastGroupResolver.ReleaseGroup(multicastIpAddress);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Lists the UDP live tasks whose start result uses the given address; tasks with no
        /// progress data or start result are left out.
        /// </summary>
        private List<NodeServerStartOnlineTask> GetMulticastRetranslatorTasks(IPAddress multicastIpAddress)
        {
            return GetAllTasks()
                    .OfType<NodeServerStartOnlineTask>()
                    .Where(t => t.ProgressData != null
                            && t.ProgressData.StartResult != null
                            && !t.ProgressData.StartResult.IsTcp
                            && t.ProgressData.StartResult.IPEndPoint.Address.Equals(multicastIpAddress))
                    .ToList();
        }

        #endregion

        /// <summary>
        /// Runs only once. The flag is set first, so later starts and stream changes return an
        /// error result; then every DynamicClientServerBizTask in the cache is aborted through the
        /// local TaskDispatcher.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            _isDisposed = true;

            foreach (DynamicClientServerBizTask task in GetAllTasks())
            {
                TaskDispatcher.Instance.AbortTask(task.Id);
            }
        }
    }
}
