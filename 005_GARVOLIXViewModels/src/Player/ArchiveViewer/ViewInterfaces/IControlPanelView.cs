namespace GARVOLIX.ViewModels.Player.ArchiveViewer.ViewInterfaces
{
    /// <summary>
    /// Вью панели управления воспроизведением. The viewer hands the control panel view model to
    /// it as its data context.
    /// </summary>
    public interface IControlPanelView
    {
    }
}
