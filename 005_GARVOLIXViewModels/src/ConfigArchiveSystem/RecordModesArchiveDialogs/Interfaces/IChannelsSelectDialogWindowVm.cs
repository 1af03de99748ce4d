/*
 * Declares the channel selection dialog window: a title and its content view model.
 */
namespace GARVOLIX.ViewModels.ConfigArchiveSystem.RecordModesArchiveDialogs.Interfaces
{
    public interface IChannelsSelectDialogWindowVm
    {
        string Title { get; }

        IChannelsSelectDialogControlVm ChannelsSelectDialogControlVm { get; }
    }
}
