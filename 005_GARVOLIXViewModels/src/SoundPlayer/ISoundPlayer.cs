namespace GARVOLIX.ViewModels.SoundPlayer
{
    /// <summary>
    /// Интерфейс проигрывания звуков.
    /// </summary>
    public interface ISoundPlayer
    {
        /// <summary>
        /// Воспроизведение звука пресета.
        /// </summary>
        /// <param name="presetNumber">Номер пресета.</param>
        /// <param name="duration">Длительность в мс.</param>
        void PlayPresetSound(int presetNumber, int duration);
    }
}
