using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.PreRecords
{
    /// <summary>
    /// Вью-модель предварительной записей
    /// </summary>
    public interface IPreRecordVm
    {
        /// <summary>
        /// Соответствующий канал
        /// </summary>
        clChannel Channel { get; }

        /// <summary>
        /// Используется ли предварительная запись для соответствующего канала
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Длительность предзаписи
        /// </summary>
        int Duration { get; set; }

        /// <summary>
        /// Битрейт предзаписи
        /// </summary>
        long Bitrate { get; set; }

        /// <summary>
        /// Размер буфера предзаписи
        /// </summary>
        string BufferSize { get; }

        /// <summary>
        /// Отображает, имеются ли изменения вью-модели
        /// </summary>
        bool IsEdit { get; }

        /// <summary>
        /// Применить изменения
        /// </summary>
        void ApplyChanges();

        /// <summary>
        /// Отображает, корректно ли значение длительности предзаписи
        /// </summary>
        bool DurationIsNotValid { get; set; }

        /// <summary>
        /// Отображает, корректно ли значение битрейта предзаписи
        /// </summary>
        bool BitrateIsNotValid { get; set; }
    }
}
