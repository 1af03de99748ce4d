using System.Windows;
using GARVOLIX.Controls.WindowBase;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.RecordModesArchiveDialogs.Interfaces;
using GARVOLIX.ViewModels.VmBase;

namespace GARVOLIX.Controls.Configs.ConfigArchiveSystem.RecordModesArchiveDialogs
{
    /// <summary>
    /// The channels choice the record modes view shows (ContinuousRecordModeView): the window view
    /// model's title over its control view model, whose view (the device tree with check boxes) is
    /// in SettingsViews; the control's OK and Cancel close it with their result.
    /// </summary>
    public class ChannelsSelectDialogView : GarvolixModalWindow
    {
        public ChannelsSelectDialogView(IChannelsSelectDialogWindowVm windowVm)
        {
            Title = windowVm.Title;
            SizeToContent = SizeToContent.WidthAndHeight;
            Resources.MergedDictionaries.Add(new SettingsViews());
            Content = windowVm.ChannelsSelectDialogControlVm;
            var dialog = windowVm.ChannelsSelectDialogControlVm as IDialogViewModel;
            if (dialog != null)
            {
                dialog.CloseWindow += (sender, e) => DialogResult = e.IsOk;
            }
        }
    }
}
