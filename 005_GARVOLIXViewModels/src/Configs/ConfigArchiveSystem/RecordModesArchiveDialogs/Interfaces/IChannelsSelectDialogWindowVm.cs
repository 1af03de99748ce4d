namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.RecordModesArchiveDialogs.Interfaces
{
    /// <summary>
    /// Window-level view model; holds only the title and the content view model.
    /// </summary>
    public interface IChannelsSelectDialogWindowVm
    {
        /// <summary>
        /// Заголовок окна
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Вью-модель контрола, на котором будет располагаться дерево каналов для выбора
        /// </summary>
        IChannelsSelectDialogControlVm ChannelsSelectDialogControlVm { get; }
    }
}
