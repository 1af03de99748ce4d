/*
 * Contract for the time panel control that draws a timeline. Callers build it from a
 * BuildingTimelineInformation, rebuild it around a given date, and set or clear per-number video
 * times, file marks and channel flags. A separate call sets the origin date that the other times
 * are placed against.
 */
using System;
using GARVOLIX.Controls.Player.MainWindowMediator;
using GARVOLIX.Controls.Player.TimePanel.CustomRoutedEventArgs;
using GARVOLIX.Controls.Player.TimePanel.Interfaces;
using GARVOLIX.Controls.Player.VideoPanel;
using GARVOLIX.Controls.Utils;
using GARVOLIX.ViewModels.TrackTask.TreeViewControl.TreeBuilding;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.Controls.Player.TimePanel.Controls
{
    public interface ITimeControl
    {
        void BuildTimeLine(BuildingTimelineInformation info);

        void RefreshBuildTimeLine(DateTime dateTime);

        void SetTimeVideo(int number, DateTime time);

        void AddFileVideo(int number, DateTime time);

        void SetChannel(int number, bool has);

        void ClearTimeLine(int cellNumber);

        void SetOriginDate(DateTime date);
    }
}
