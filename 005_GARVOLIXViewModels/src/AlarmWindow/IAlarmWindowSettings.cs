namespace GARVOLIX.ViewModels.AlarmWindow
{
    /// <summary>
    /// Настройки окна оповещения, которые читает окно и его стратегии.
    /// </summary>
    public interface IAlarmWindowSettings
    {
        /// <summary>
        /// Число ячеек видео в окне оповещения.
        /// </summary>
        int CellsCount { get; set; }
    }
}
