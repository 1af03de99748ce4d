using System.Collections.ObjectModel;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Schedule;
using GARVOLIX.MarshalObjects.Marshal.Device;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Records
{
    /// <summary>
    /// Вью-модель отображения записи
    /// </summary>
    public interface IRecordVm
    {
        /// <summary>
        /// Канал
        /// </summary>
        clChannel Channel { get; }

        /// <summary>
        /// Доступные потоки
        /// </summary>
        ObservableCollection<StreamTypeVm> AvaliableStreamTypes { get; }

        /// <summary>
        /// Записываемый поток
        /// </summary>
        StreamTypeVm RecordableStream { get; set; }

        /// <summary>
        /// Путь к папке, в которой будет сохраняться запись
        /// </summary>
        string RecordFolderPath { get; set; }

        /// <summary>
        /// Отражает, можно ли производить конфигурирование данного канала
        /// </summary>
        bool IsRecordFolderDefined { get; set; }

        /// <summary>
        /// Используемый график
        /// </summary>
        clSchedule SelectedSchedule { get; set; }

        /// <summary>
        /// Отображает, имеются ли изменения вью-модели
        /// </summary>
        bool IsEdit { get; }

        /// <summary>
        /// Применить изменения записи потока
        /// </summary>
        void ApplyRecordStreamChanges();

        /// <summary>
        /// Применить изменения для записи потока stream
        /// </summary>
        /// <param name="stream">Выбранный поток стрима для применения изменений</param>
        void ApplyRecordStreamChanges(StreamTypeVm stream);

        /// <summary>
        /// Применить изменения записи
        /// </summary>
        void ApplyChanges();

        /// <summary>
        /// Размер пакета записи
        /// </summary>
        long RecordingPacketSize { get; set; }

        /// <summary>
        /// Режим записи
        /// </summary>
        RecordMode SelectedRecordMode { get; set; }

        /// <summary>
        /// Отображает, корректно ли введен размер пакета
        /// </summary>
        bool SizePackageIsNotValid { get; set; } 
    }
}
