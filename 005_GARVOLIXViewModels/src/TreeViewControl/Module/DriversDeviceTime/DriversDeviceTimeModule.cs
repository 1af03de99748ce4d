/*
 * Entry point of the records-by-channel tree: it hands out BasicScenario as the node provider and
 * holds the string keys shared with it. ParameterKeys name the TreeCreateParameters entries that
 * BasicScenario reads. Icons name images in TreeImageHolder, two of which StarterHelper registers.
 */
using System;
using GARVOLIX.MarshalObjects;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Holders;
using GARVOLIX.ViewModels.Holders.Data;
using GARVOLIX.ViewModels.TreeViewControl.Controller;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem;
using GARVOLIX.ViewModels.TreeViewControl.Module.ArchiveSystem.Data;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.TreeViewControl.Module.DriversDeviceTime
{
    public class DriversDeviceTimeModule : ModuleBase
    {
        /// <summary>
        /// The tab Guid is ignored; each call returns a new BasicScenario.
        /// </summary>
        public override INodeProvider GetNodeProvider(Guid tabGuid)
        {
            return new BasicScenario();
        }

        public override string ID
        {
            get { return "DriversDeviceTimeModule"; }
        }

        #region Статические классы, содеражащие в себе параметры и иконки

        public static class ParameterKeys
        {
            public const string DateTimeStart = "DriversDeviceTimeModule.DateTimeStart";
            public const string DateTimeEnd = "DriversDeviceTimeModule.DateTimeEnd";

            public const string ChannelNodes = "DriversDeviceTimeModule.ChannelNodes";
            /// <summary>
            /// These two keys are static fields rather than constants, so they can be reassigned at
            /// run time, and BasicScenario reads whatever value they hold.
            /// </summary>
            public static string VideoTypes = "DriversDeviceTimeModule.VideoTypes";
            public static string ForceExpandNode = "DriversDeviceTimeModule.ForceExpandNode";
        }

        public static class Icons
        {
            /// <summary>
            /// IconChannel uses a key under the ArchiveSystemTimeModule prefix, and
            /// PlayingRecordIcon one under DevicePlayerModule, so they share keys with those
            /// modules.
            /// </summary>
            public const string IconChannel = "ArchiveSystemTimeModule.IconChannel";

            /// <summary>
            /// Per-event-type icons returned by TimeNodeData.NodeImageKey2.
            /// </summary>
            public const string AlarmIconTime = "DriversDeviceTimeModule.AlarmIconTime";
            public const string MoveIconTime = "DriversDeviceTimeModule.MoveIconTime";
            public const string OrdinaryIconTime = "DriversDeviceTimeModule.OrdinaryIconTime";
            public const string ManualIconTime = "DriversDeviceTimeModule.ManualIconTime";
            public const string ExternalIconTime = "DriversDeviceTimeModule.ExternalIconTime";

            public const string IconRecordType = "DriversDeviceTimeModule.IconRecordType";

            public const string PlayingRecordIcon = "DevicePlayerModule.PlayingRecord";
        }

        #endregion Статические классы, содеражащие в себе параметры и иконки
    }
}
