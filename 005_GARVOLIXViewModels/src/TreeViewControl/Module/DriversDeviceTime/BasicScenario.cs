/*
 * Builds the nodes of the records-by-channel tree from entries stored in TreeCreateParameters
 * under DriversDeviceTimeModule.ParameterKeys. For the root, it turns the supplied archive channel
 * nodes into one node for each permitted channel that has matching records in the date range. For
 * such a channel node, it lists one leaf per record. Records are fetched once, while the root is
 * built, and carried inside each channel node, so expanding a channel does not query again.
 */
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Helper;
using GARVOLIX.Client.Security;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.MarshalObjects.Marshal.Configs;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Holders;
using GARVOLIX.ViewModels.Holders.Data;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeInterface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.DriversDeviceTime
{
    public class BasicScenario : NodeProviderBase
    {
        public override ObservableCollection<NodeViewData> GetNodes(NodeViewData nodeViewData)
        {

            var result = new List<NodeViewData>();

            var providerData = nodeViewData.ProviderData;

            // The channel list is read and then cleared in the parameters, so only one root build
            // uses it; a later root call reads null and AddForRootNodes adds nothing.
            var channelRootNodes = providerData.TreeCreateParameters.GetParameter<List<NodeViewData>>(DriversDeviceTimeModule.ParameterKeys.ChannelNodes);
            providerData.TreeCreateParameters.Parameters[DriversDeviceTimeModule.ParameterKeys.ChannelNodes] = null;

            DateTime dateTimeStart = providerData.TreeCreateParameters.GetParameter<DateTime>(DriversDeviceTimeModule.ParameterKeys.DateTimeStart);
            DateTime dateTimeEnd = providerData.TreeCreateParameters.GetParameter<DateTime>(DriversDeviceTimeModule.ParameterKeys.DateTimeEnd);
            var forceExpand = providerData.TreeCreateParameters.GetParameter<bool>(DriversDeviceTimeModule.ParameterKeys.ForceExpandNode);

            // Without a supplied token the build runs to completion.
            var ct = providerData.TreeCreateParameters.GetParameter<CancellationToken>("TreeBuildingCancellationToken");
            if (ct == default(CancellationToken))
                ct = CancellationToken.None;

            // Unset dates fall back to one day: start at today's midnight and end one day after
            // the start, e.g. today 00:00 to tomorrow 00:00. An explicit start with no end also
            // gets a one-day range.
            if (dateTimeStart == default(DateTime))
                dateTimeStart = DateTime.Today;

            if (dateTimeEnd == default(DateTime))
                dateTimeEnd = dateTimeStart.AddDays(1);

            // Node types other than the root and this module's channel node get an empty child
            // list.
            if (nodeViewData.NodeData is RootNodeData)
            {
                AddForRootNodes(channelRootNodes, dateTimeStart, dateTimeEnd, providerData, result, ct, forceExpand);
            }
            else if (nodeViewData.NodeData is Data.ChannelNodeData)
            {
                var channel_NodeData = nodeViewData.NodeData as Data.ChannelNodeData;

                #region Пользователь выбран событие/действие

                // ReSharper disable InconsistentNaming
                foreach (var record in channel_NodeData.Records)
                    // ReSharper restore InconsistentNaming
                {
                    // Each record becomes a leaf, in the order the channel node holds them; the
                    // records were already filtered by event type when the channel node was built.
                    var record_NodeData = new Data.TimeNodeData(channel_NodeData.Channel, record);
                    result.Add(new NodeViewData(record_NodeData, providerData, NodeStatus.Empty));
                }

                #endregion Пользователь выбран событие/действие
            }

            return result.ToObservableCollection();
        }

        /// <summary>
        /// Создает узлы для "корня"(все узлы в дереве)
        /// </summary>
        private void AddForRootNodes(
            List<NodeViewData> channelRootNodes,
            DateTime start,
            DateTime end,
            NodeProviderData providerData,
            List<NodeViewData> result,
            CancellationToken ct,
            bool forceExpandNode
            )
        {
            // Nothing is built when the channel list was absent or already consumed.
            if (channelRootNodes == null) return;

            // Admin rights and the user are read once per build and decide which channels are
            // shown.
            var isAdmin = CurrentUserHelper.IsCurrentUserAdmin();

            var user = CurrentUserHelper.GetCurrentUser();

            #region Для каждого выбранного устройства канала

            foreach (var channelRootNode in channelRootNodes)
            {
                // Cancellation stops before the next root node and keeps the nodes already added.
                if (ct.IsCancellationRequested) break;

                // Only archive channel nodes contribute. Each may hold several channels, and every
                // channel that passes GetChannels becomes its own node.
                var data = channelRootNode.NodeData as ArchiveSystem.Data.ChannelNodeData;
                if (data == null) continue;

                // найти все каналы, которые есть в нашем устройстве канала

                #region Для каждого из найденных каналов

                var channels = GetChannels(data.Channels, start, end, providerData, ct);

                foreach (var channel in channels)
                {
                    var clChannel = channel.Channel;
                    var records = channel.Records;

                    #region Создается (если необходимо) нужный нам "Канал"

                    // создается "Канал" нужному нам устройству

                    var channelNodeData = new Data.ChannelNodeData(clChannel.CoupledDevice, clChannel, start.Date, records);

                    // The node is dated with start.Date, so a range starting at 10:30 still shows
                    // that day. It starts expanded only when ForceExpandNode was set.
                    if (isAdmin || IsAllowChannel(user, clChannel))
                    {
                        var node = new NodeViewData(channelNodeData.Name, channelNodeData.Name, channelNodeData.NodeImageKey, channelNodeData.NodeImageKey2, providerData, forceExpandNode ? NodeStatus.Expanded : NodeStatus.Collapsed, channelNodeData, true);
                        result.Add(node);
                    }

                    #endregion Создается (если необходимо) нужный нам "Канал"
                }

                #endregion Для каждого из найденных каналов
            }

            #endregion Для каждого выбранного устройства канала
        }

        /// <summary>
        /// Keeps channels that have a coupled device, are allowed for the user (admins see all) and
        /// have matching records, and pairs each kept channel with its filtered records.
        /// Cancellation ends the loop and returns the channels collected so far.
        /// </summary>
        private List<ChannelRecords> GetChannels(List<clChannel> channels, DateTime start, DateTime end, NodeProviderData providerData, CancellationToken ctoken)
        {
            var isAdmin = CurrentUserHelper.IsCurrentUserAdmin();

            var user = CurrentUserHelper.GetCurrentUser();

            List<clPlayBackDeviceRecord> records = new List<clPlayBackDeviceRecord>();

            var result = new List<ChannelRecords>();
            foreach (var channel in channels)
            {
                if (ctoken.IsCancellationRequested) break;

                // The conditions short-circuit in order, so records are queried only for channels
                // that passed the device and permission checks.
                if (channel.CoupledDevice != null && (isAdmin || IsAllowChannel(user, channel)) && ChannelHasRecords(channel, start, end, providerData, out records))
                    result.Add(new ChannelRecords(channel, records));
            }

            return result;
        }

        private bool CheckFilterVideoType(MarshalRecordEventType eventType, NodeProviderData providerData)
        {
            var types = providerData.TreeCreateParameters.GetParameter<List<VideoTypeData>>(DriversDeviceTimeModule.ParameterKeys.VideoTypes);
            if (types.All(t => t.VideoEventType != eventType))
                return true;

            return false;
        }

        /// <summary>
        /// An empty VideoTypes list means no type is wanted, so it returns false without querying.
        /// Otherwise it asks the channel for record files in the range and keeps those whose event
        /// type is listed. With types {Alarm} and files [Alarm, Ordinary, Alarm], two remain and
        /// the result is true. files holds the filtered list on return.
        /// </summary>
        private bool ChannelHasRecords(clChannel channel, DateTime dateStart, DateTime dateEnd, NodeProviderData providerData, out List<clPlayBackDeviceRecord> files)
        {
            files = new List<clPlayBackDeviceRecord>();
            var types = providerData.TreeCreateParameters.GetParameter<List<VideoTypeData>>(DriversDeviceTimeModule.ParameterKeys.VideoTypes);
            if (types.Count == 0)
                return false;

            files = channel.QueryRecordFiles(dateStart, dateEnd);
            files = files.Where(file => types.Any(vt => vt.VideoEventType == file.RecordEventType)).ToList();

            return files.Count > 0;
        }

        /// <summary>
        /// A channel is allowed when its Guid is in the user's channel list.
        /// </summary>
        private bool IsAllowChannel(clUser user, clChannel channel)
        {
            return user.Channels.Contains(channel.Guid);
        }

        public override string ID
        {
            get { return "DriversDeviceTimeModule.ActionScenario"; }
        }
    }
}
