namespace GARVOLIX.ViewModels.Player.ArchiveViewer.ControlPanel
{
    /// <summary>
    /// Basic player commands shared by the panels and the viewer.
    /// </summary>
    public interface IPlayerCommands
    {
        /// <summary>
        /// Вкл. Пауза
        /// </summary>
        void Pause();

        /// <summary>
        /// Вкл. Воспроизведение
        /// </summary>
        void Play();

        /// <summary>
        /// Скорость -
        /// </summary>
        void DecreaseSpeed();

        /// <summary>
        /// Скорость +
        /// </summary>
        void IncreaseSpeed();

        /// <summary>
        /// Предыдущий кадр
        /// </summary>
        void ShowPreviousFrame();

        /// <summary>
        /// Следующий кадр
        /// </summary>
        void ShowNextFrame();
    }

}
