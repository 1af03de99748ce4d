/*
 * Shared helpers for the archive-by-time processors. They cover per-user channel access, event and
 * record-file counts queried through clArchiveEvent, the video-type filter test, and the choice of
 * node status. Both count paths read the RecordsMinimumGapValue setting on every call and pass it
 * to the query. Event counts go through CheckFilterVideoType first. GetChannels combines the
 * access check and record-file counts into (channel, count) pairs, and AddChannels merges these
 * into a list without duplicate channels.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.ConfigClient.ConfigSettings;
using GARVOLIX.Client.ConfigClient.ConfigSettings.Settings.ArchiveTreeSettings;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Helper;
using GARVOLIX.Client.Security;
using System.Linq;
using GARVOLIX.Client.Configs;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.ViewModels.Holders;
using GARVOLIX.ViewModels.Holders.Data;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;


namespace GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystemTime.NodeProcessors
{
    internal static class ProcessorCommonLogic
    {
        internal static bool IsAllowChannel(clUser user, clChannel channel)
        {
            // Access depends only on the channel Guid being in the user's channel list. Admin
            // rights are checked by the callers, not here.
            return user.Channels.Contains(channel.Guid);
        }

        /// <summary>
        /// Unpacks the server, channel Guid and event type from the node data and delegates to the
        /// full overload.
        /// </summary>
        internal static int GetCountEvents(DateTime dateStart, DateTime dateEnd, RecordTypeNodeData scheduleNodeData, NodeProviderData providerData)
        {
            return GetCountEvents(scheduleNodeData.Channel.Server, scheduleNodeData.Channel.Guid, dateStart, dateEnd, scheduleNodeData.VideoEventType, providerData);
        }

        internal static int GetCountEvents(clConfigServer server, Guid channelId, DateTime dateStart, DateTime dateEnd, MarshalRecordEventType recordEventType, NodeProviderData providerData)
        {
            if (CheckFilterVideoType(recordEventType, providerData))
            {
                return 0;
            }

            // The gap is read from settings on each call, so a changed setting affects the next
            // count without a restart.
            var gap = SettingsHelper.GetSettingValue<RecordsMinimumGapValue, int>();
            return clArchiveEvent.CountEventsIntersection(server, channelId, dateStart, dateEnd, recordEventType, gap);
        }

        internal static bool ChannelHasRecords(clConfigServer server, Guid channelId, DateTime dateStart, DateTime dateEnd, NodeProviderData providerData)
        {
            // Stops at the first type with events, so OrderOfSearch decides how many server
            // queries run. For example, with three types where only the second in that order has
            // events, two queries run and true is returned.
            foreach (var videoTypeData in VideoTypeHolder.Instance.VideoTypes.OrderBy(x => x.Value.OrderOfSearch))
            {
                var countEvents = GetCountEvents(server, channelId, dateStart, dateEnd, videoTypeData.Value.VideoEventType, providerData);
                if (countEvents > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// No video-type filter applies here, unlike GetCountEvents. The count covers record-file
        /// groups whatever their event type.
        /// </summary>
        internal static int ChannelRecordFilesNumber(clConfigServer server, Guid channelId, DateTime dateStart, DateTime dateEnd, NodeProviderData providerData)
        {
            var gap = SettingsHelper.GetSettingValue<RecordsMinimumGapValue, int>();
            return clArchiveEvent.CountRecordFilesGroupNumber(server, channelId, dateStart, dateEnd, gap);
        }

        /// <summary>
        /// Appends each pair whose channel is not already present, compared by clChannel.Equals.
        /// When a channel is already listed, the count first recorded for it is kept. A null for
        /// either list does nothing.
        /// </summary>
        internal static void AddChannels(List<Tuple<clChannel, int>> channelsHasRecords, List<Tuple<clChannel, int>> channels)
        {
            if (channelsHasRecords == null || channels == null)
            {
                return;
            }

            foreach (var channel in channelsHasRecords)
            {
                // This is a linear scan for each incoming item, so merging n pairs into m entries
                // costs about n times m comparisons.
                if (!channels.Any(ch => ch.Item1.Equals(channel.Item1)))
                    channels.Add(channel);
            }
        }

        /// <summary>
        /// Keeps a channel only if it has a coupled device, is visible to the current user (admin
        /// or listed), and has at least one record-file group in the range. Each kept channel is
        /// paired with that group count.
        /// </summary>
        internal static List<Tuple<clChannel, int>> GetChannels(List<clChannel> channels, DateTime start, DateTime end, NodeProviderData providerData)
        {
            // The admin flag and the current user are fetched once, before the loop, and reused
            // for every channel.
            var isAdmin = CurrentUserHelper.IsCurrentUserAdmin();
            var user = CurrentUserHelper.GetCurrentUser();
            var channelsHasRecords = new List<Tuple<clChannel, int>>();

            foreach (var channel in channels)
            {
                if (channel.CoupledDevice != null)
                {
                    if (isAdmin || IsAllowChannel(user, channel))
                    {
                        int channelRecordFilesNum = ChannelRecordFilesNumber(channel.Server, channel.Guid, start, end,
                            providerData);
                        if (channelRecordFilesNum > 0)
                        {
                            channelsHasRecords.Add(new Tuple<clChannel, int>(channel, channelRecordFilesNum));
                        }
                    }
                }
            }

            return channelsHasRecords;
        }

        internal static bool CheckFilterVideoType(MarshalRecordEventType eventType, NodeProviderData providerData)
        {
            var videoTypes = providerData.TreeCreateParameters.GetParameter<List<VideoTypeData>>(ArchiveSystemTimeModule.ParameterKeys.VideoTypes);
            // True means the event type is not in the selected VideoTypes list, so it is filtered
            // out. An empty list filters out every type.
            return videoTypes.All(t => t.VideoEventType != eventType);
        }

        internal static NodeStatus GetStatusNode(int countRecord)
        {
            // A count of zero or below gives Expanded, and any positive count gives
            // ExpandedWithChildren.
            return countRecord > 0 ? NodeStatus.ExpandedWithChildren : NodeStatus.Expanded;
        }
    }
}
