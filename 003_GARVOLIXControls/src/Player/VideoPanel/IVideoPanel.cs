/*
 * Contract implemented by VideoPanelControl: distributes dropped nodes over cells (cellNumber -1
 * means choose automatically), sets times and reloads events.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.Controls.Player.VideoPanel
{
    public interface IVideoPanel
    {
        void DropNodes(List<NodeViewData> nodes, int cellNumber = -1);

        List<IVideoControl> VideoControls { get; }

        void SetTimeVideo(int number, DateTime time);

        void AddFileVideo(int number, DateTime time, bool needSetPosition = false);

        void RefreshEvents();
    }
}
