namespace GARVOLIX.TaskServer.BusinessLogic.Archive.Interfaces
{
  /// <summary>
  /// Checks and handles the availability of record folders.
  /// </summary>
  public interface IArchiveSettingsManager
  {
    /// <summary>
    /// Проверка доступности всех папок
    /// </summary>
    /// <returns>True - все папки доступны</returns>
    bool AreAllRecordFoldersAvailable();

    /// <summary>
    /// Обработка ошибок доступности папок записи
    /// </summary>
    void ProcessRecordFoldersAvailabilityErrors();

    /// <summary>
    /// Добавление хэндлеров
    /// </summary>
    void AddManagerHandlers();
  }
}
