/*
 * Declares the filter: the channel dialog button with its events and selected nodes, begin and end
 * bounds, selectable video types with a column count, Initialization and Close.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.FilterControl
{
    public interface IFilterVm
    {
        IChannelDialogButtonVm ChannelDialogButtonVm { get; }

        event EventHandler<GARVOLIX.ViewModels.FilterControl.EventArgs.OpenChannelDialogEventArgs> OnOpen;
        event EventHandler OnAutoApply;
        List<NodeViewData> SelectedNodes { get; }
        /// <summary>
        /// Each bound is split into a DateTime date and a TimeSpan time of day, so a consumer
        /// combines each pair into one moment itself.
        /// </summary>
        DateTime DateBegin { get; }
        TimeSpan TimeBegin { get; }
        DateTime DateEnd { get; }
        TimeSpan TimeEnd { get; }
        List<FilterVideoType> VideoTypes { get; }

        bool CanSelectVideoType { get; }
        int VideoTypesColumnCount { get; }

        void Initialization();

        /// <summary>
        /// Закрытие всего лишнего
        /// </summary>
        void Close();
    }
}
