/*
 * Declares a button that opens a channel dialog. It raises open and auto-apply events, exposes the
 * selected tree nodes, caption and result texts, and an open command, and its Initialization can
 * clear the tree.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.ViewModels.TreeViewControl.TreeBuilding;

namespace GARVOLIX.ViewModels.FilterControl
{
    public interface IChannelDialogButtonVm
    {
        event EventHandler<GARVOLIX.ViewModels.FilterControl.EventArgs.OpenChannelDialogEventArgs> OnOpen;
        event EventHandler OnAutoApply;
        List<NodeViewData> SelectedNodes { get; }
        string Caption { get; }
        string Result { get; }

        DelegateCommand OpenCommand { get; }

        void Initialization( bool clearTree = false );
    }
}
