using GARVOLIX.Client.Device;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces
{
    /// <summary>
    /// Интерфейс VM выбранной записи в грид непрерывной записи в видеоархив.
    /// </summary>
    public interface IContinuousRecordModeChannelVm
    {
        /// <summary>
        /// Канал.
        /// </summary>
        clChannel Channel { get; }

        /// <summary>
        /// Есть ли запись на жесткий диск.
        /// </summary>
        bool IsRecordFolderDefined { get; set; }

        /// <summary>
        /// Расписание.
        /// </summary>
        clSchedule SelectedSchedule { get; set; }

        /// <summary>
        /// Редактируется ли выбранная запись.
        /// </summary>
        bool IsEdit { get; }

        /// <summary>
        /// Применяет изменения.
        /// </summary>
        void ApplyChanges();

        /// <summary>
        /// Тип записи.
        /// </summary>
        RecordMode SelectedRecordMode { get; set; }
    }
}
