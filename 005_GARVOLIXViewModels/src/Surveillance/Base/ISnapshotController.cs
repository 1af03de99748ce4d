namespace GARVOLIX.ViewModels.Surveillance.Base
{
    /// <summary>
    /// Сохраняет снимок экрана.
    /// </summary>
    public interface ISnapshotController
    {
        /// <summary>
        /// Метод сохранение снапшота.
        /// </summary>
        /// <param name="path">Путь к нему.</param>
        /// <param name="saveFileName">Имя файла.</param>
        void SaveSnapshoot(string path, string saveFileName);
    }
}
