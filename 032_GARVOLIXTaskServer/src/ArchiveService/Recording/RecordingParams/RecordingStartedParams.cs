using System;
using GARVOLIX.MarshalObjects.Marshal.Archive;

namespace GARVOLIX.TaskServer.ArchiveService.Recording.RecordingParams
{
    /// <summary>
    /// Представляет класс параметров события начала процесса записи.
    /// </summary>
    internal class RecordingStartedParams
    {
        /// <summary>
        /// Идентификатор канала.
        /// </summary>
        public Guid ChannelGuid { get; private set; }

        /// <summary>
        /// Идентификатор производителя.
        /// </summary>
        public long VendorId { get; private set; }

        /// <summary>
        /// Путь к сохраняемому файлу.
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// Дата начала записи.
        /// </summary>
        public DateTime StartDate { get; private set; }

        /// <summary>
        /// Количество кадров в секунду.
        /// </summary>
        public byte FrameRate { get; private set; }

        /// <summary>
        /// Тип кодирования видеопотока.
        /// </summary>
        public MarshalEncodeModes EncodeMode { get; private set; }

        /// <summary>
        /// Тип кодирования аудиопотока.
        /// </summary>
        public MarshalAudioEncodeModes AudioEncodeMode { get; private set; }

        /// <summary>
        /// Сохранение файла пройдёно валидацию.
        /// </summary>
        public bool AfterSaveValidationPassed { get; private set; }

        #region Initialize (constructors)

        /// <summary>
        /// Создает новый экземпляр класса <see cref="RecordingStartedParams"/>.
        /// </summary>
        /// <param name="path">Путь к сохраняемому файлу.</param>
        /// <param name="afterSaveValidationPassed">Сохранение файла пройдёно валидацию.</param>
        public RecordingStartedParams(string path, bool afterSaveValidationPassed = true)
        {
            // Used for stop notifications: RemoveFile reads only Path and
            // AfterSaveValidationPassed, so the other properties may stay at their defaults.
            Path = path;
            // Defaults to true, so a stop without the flag closes the file with a stop time
            // instead of marking it deleted.
            AfterSaveValidationPassed = afterSaveValidationPassed;
        }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="RecordingStartedParams"/>.
        /// </summary>
        /// <param name="channelGuid">Идентификатор канала.</param>
        /// <param name="vendorId">Идентификатор производителя.</param>
        /// <param name="path">Путь к сохраняемому файлу.</param>
        /// <param name="startDate">Дата начала записи.</param>
        /// <param name="frameRate">Количество кадров в секунду.</param>
        /// <param name="encodeMode">Тип кодирования видеопотока.</param>
        public RecordingStartedParams(
            Guid channelGuid,
            long vendorId,
            string path,
            DateTime startDate,
            byte frameRate,
            MarshalEncodeModes encodeMode)
            : this(channelGuid, vendorId, path, startDate, frameRate, encodeMode, MarshalAudioEncodeModes.Unknown) { }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="RecordingStartedParams"/>.
        /// </summary>
        /// <param name="channelGuid">Идентификатор канала.</param>
        /// <param name="vendorId">Идентификатор производителя.</param>
        /// <param name="path">Путь к сохраняемому файлу.</param>
        /// <param name="startDate">Дата начала записи.</param>
        /// <param name="frameRate">Количество кадров в секунду.</param>
        /// <param name="encodeMode">Тип кодирования видеопотока.</param>
        /// <param name="audioEncodeMode">Тип кодирования аудиопотока.</param>
        public RecordingStartedParams(
            Guid channelGuid,
            long vendorId,
            string path,
            DateTime startDate,
            byte frameRate,
            MarshalEncodeModes encodeMode,
            MarshalAudioEncodeModes audioEncodeMode)
        {
            ChannelGuid = channelGuid;
            VendorId = vendorId;
            Path = path;
            StartDate = startDate;
            // FrameRate is a byte, 0–255; CreateFile copies it to the file's Fps.
            FrameRate = frameRate;
            EncodeMode = encodeMode;
            // The six-argument overload passes MarshalAudioEncodeModes.Unknown here (no audio mode given).
            AudioEncodeMode = audioEncodeMode;
            // Start parameters are always marked valid; in the code shown, only RemoveFile reads
            // this flag.
            AfterSaveValidationPassed = true;
        }

        #endregion
    }
}
