/*
 * Wraps a ChannelsDialogVm built from the given tree control and channel list. It gives a
 * localized title, re-raises the inner OnApply, and forwards Initialization to the inner view
 * model.
 */
using System;
using System.Collections.Generic;
using GARVOLIX.ViewModels.TreeViewControl;

namespace GARVOLIX.ViewModels.ChannelsDialog
{
    public class ChannelsDialogWindowVm : IChannelsDialogWindowVm
    {
        public ChannelsDialogWindowVm(ITreeViewControlVm controlTreeVm, List<Guid> channels = null)
        {
            ChannelsDialogVm = new ChannelsDialogVm(controlTreeVm, channels);
            ChannelsDialogVm.OnApply += ChannelsDialogVm_OnApply;
        }

        public string Title { get { return Resources.ChannelsDialogWindowVm_Title; } }

        public IChannelsDialogVm ChannelsDialogVm { get; private set; }

        public event EventHandler OnApply;

        private void ChannelsDialogVm_OnApply(object sender, System.EventArgs e)
        {
            if (OnApply != null)
            {
                // The sender passed on is the inner ChannelsDialogVm, not this wrapper.
                OnApply(sender, e);
            }
        }

        public void Initialization(bool clearTree = false)
        {
            if (ChannelsDialogVm != null)
            {
                ChannelsDialogVm.Initialization(clearTree);
            }
        }
    }
}
