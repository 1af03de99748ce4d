using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using GARVOLIX.Controls.WindowBase;
using GARVOLIX.ViewModels.ChannelsDialog;

namespace GARVOLIX.Controls.ChannelsDialog
{
    /// <summary>
    /// Dialog of the filter panel choosing channels in a tree: the channels dialog control over the
    /// window view model's ChannelsDialogVm, titled by the view model. The filter control keeps one
    /// and shows it again on each open, so applying or closing only hides it.
    /// </summary>
    public class ChannelsDialogWindow : GarvolixModalWindow
    {
        private IChannelsDialogWindowVm _windowVm;

        public ChannelsDialogWindow()
        {
            Width = 500;
            Height = 600;
            SetBinding(TitleProperty, new Binding("Title"));
            var control = new ChannelsDialogControl();
            control.SetBinding(DataContextProperty, new Binding("ChannelsDialogVm"));
            Content = control;
            DataContextChanged += ChannelsDialogWindow_DataContextChanged;
        }

        private void ChannelsDialogWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_windowVm != null)
            {
                _windowVm.OnApply -= WindowVm_OnApply;
            }
            _windowVm = e.NewValue as IChannelsDialogWindowVm;
            if (_windowVm != null)
            {
                _windowVm.OnApply += WindowVm_OnApply;
            }
        }

        private void WindowVm_OnApply(object sender, EventArgs e)
        {
            Hide();
        }

        /// <summary>
        /// Closing by the title bar hides the dialog, so that it can be shown again.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (Owner != null && Owner.IsLoaded)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
