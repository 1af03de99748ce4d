/*
 * Contract for a single video cell inside VideoPanelControl. The panel sets VideoPanel as a
 * back-reference to itself. DropNodes tests HasChannel to decide whether a cell is occupied and
 * calls the NodeViewData overload to load a dropped node. The other overload loads video by number
 * and time and can optionally set the position. The cell exposes its player, error label, channel,
 * server, vendor type and allowed time interval, plus its current time and position.
 */
using System;
using GARVOLIX.Client.Configs;
using GARVOLIX.Client.Device;
using GARVOLIX.MediaSource;
using System.Windows.Controls;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.Controls.Player.VideoPanel
{
    public interface IVideoControl
    {
        void AddFileVideo(NodeViewData node);

        /// <summary>
        /// VideoPanelControl.AddFileVideo passes number already converted to the 0-based cell key.
        /// </summary>
        void AddFileVideo(int number, DateTime time, bool needSetPosition = false);

        VideoPanelControl VideoPanel { get; set; }

        bool HasVideo { get; }

        bool HasChannel { get; }

        DateTime CurrentTimeVideo { get; set; }

        clChannel Channel { get; }

        string Path { get; }

        Nullable<DateTime> ExplorerEndTime { get; }

        void RefreshEvents();

        MediaPlayer MediaPlayer { get; }

        Label LabelErrorVideo { get; }

        bool IsUsingRecordFiles { get; }

        ITimeInterval AllowedTimeInterval { get; }

        int NumberControl { get; }

        ICommandsControl CommandsControl { get; }

        TimeSpan CurrentPositionVideo { get; }

        void SetCurrentPositionTime(TimeSpan time);

        int VendorType { get; }

        clConfigServer Server { get; }

        void PauseAfterPlay();

        void SetOriginDate(DateTime date);
    }
}
