namespace GARVOLIX.ViewModels.Player.ArchiveViewer.ControlPanel
{
    /// <summary>
    /// Player commands plus moving to a position chosen on the panel itself, so no time argument is
    /// passed.
    /// </summary>
    public interface IControlPlayerCommands : IPlayerCommands
    {
        /// <summary>
        /// Перейти к указанной позиции воспроизведения
        /// </summary>
        void GoToPosition();
    }
}
