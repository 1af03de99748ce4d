namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces
{
    /// <summary>
    /// VM вкладки настроек видеоархивирования.
    /// </summary>
    public interface IArchiveSystemSettingsControlVm : Configs.ITabMain
    {
        /// <summary>
        /// VM настройки параметров видеоархивирования.
        /// </summary>
        IVideoArchiveVm VideoArchiveVm { get; }

        /// <summary>
        /// VM режимов записи в видеоархив.
        /// </summary>
        IRecordModesVm RecordModesVm { get; }

        /// <summary>
        /// VM непрерывной записи в видеоархив.
        /// </summary>
        IContinuousRecordModeVm ContinuousRecordModeVm { get; }
    }
}
