using GARVOLIX.Client.Device;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.PreRecords;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Records;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces
{
    /// <summary>
    /// Интерфейс VM выбранной записи канала в грид.
    /// </summary>
    public interface IRecordModeChannelVm
    {
        /// <summary>
        /// VM режима предзаписи.
        /// </summary>
        ConfigArchiveSystem.PreRecords.IPreRecordVm PreRecordVm { get; set; }

        /// <summary>
        /// VM режима записи видеоматериалов.
        /// </summary>
        ConfigArchiveSystem.Records.IRecordVm RecordVm { get; set; }

        /// <summary>
        /// Канал.
        /// </summary>
        clChannel Channel { get; }

        /// <summary>
        /// Редактирование записи.
        /// </summary>
        bool IsEdit { get; }

        /// <summary>
        /// Применение изменений.
        /// </summary>
        void ApplyChanges();
    }
}
