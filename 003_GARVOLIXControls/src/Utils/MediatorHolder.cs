/*
 * Declares a mediator contract for dropping tree nodes into numbered cells and driving timeline
 * and video state, plus a control contract that exposes a get-and-set mediator reference.
 */
using System;
using System.Collections.Generic;

namespace GARVOLIX.Controls.Utils
{
    public interface IMainWindowMediator
    {
        /// <summary>
        /// Callers that omit cellNumber pass -1.
        /// </summary>
        void Drop(List<GARVOLIX.ViewModels.TreeViewControl.TreeBuilding.NodeViewData> nodes, int cellNumber = -1);

        void BuildTimeLine(BuildingTimelineInformation info);

        void RefreshBuildTimeLine(DateTime dateTime);

        void SetTimeVideo(int number, DateTime time);

        void AddFileVideo(int number, DateTime time, bool needSetPosition = false);

        void SetChannel(int number, bool has);


        void ClearTimeLine(int cellNumber);

        void SetOriginDate(DateTime date);
    }


    public interface IMainWindowControl
    {
        IMainWindowMediator Mediator { get; set; }
    }
}
