/*
 * Fetches a channel's archive record events for a time span, grouped by the archive using the
 * configured minimum gap between records; the interval overload only unpacks its bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.ConfigClient.ConfigSettings;
using GARVOLIX.Client.ConfigClient.ConfigSettings.Settings.ArchiveTreeSettings;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.Helpers
{
    public static class EventRecordFileGetter
    {
        /// <summary>
        /// Passes the interval's Start and End on unchanged; a null interval throws before any
        /// archive lookup happens.
        /// </summary>
        public static IList<clArchiveEvent> GetGroupedRecordFiles(clChannel channel, ITimeInterval interval)
        {
            return GetGroupedRecordFiles(channel, interval.Start, interval.End);
        }

        public static IList<clArchiveEvent> GetGroupedRecordFiles(clChannel channel, DateTime start, DateTime end)
        {
            //Grouped file list
            int recordsGap = SettingsHelper.GetSettingValue<RecordsMinimumGapValue, int>();
            // The gap setting is read on every call; ToList materializes the result to fit the
            // IList return type.
            var recordFileList = clArchiveEvent.GetGroupedRecordFilesFromInterval(channel, start, end, recordsGap).ToList();

            return recordFileList;
        }
    }
}
