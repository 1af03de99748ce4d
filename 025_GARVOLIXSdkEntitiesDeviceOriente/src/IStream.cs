using System;
using System.Collections.Generic;
using GARVOLIX.MarshalObjects.Marshal.Archive;
using System.Diagnostics.Contracts;
using GARVOLIX.SdkEntities.Events;

namespace GARVOLIX.SdkEntities.DeviceOriented
{
    /// <summary>
    /// Contract checks for every implementation of this interface are declared in ContractStream,
    /// so changes to member signatures must be mirrored there.
    /// </summary>
    [ContractClass(typeof(ContractStream))]
    public interface IStream
    {
        /// <summary>
        /// Occurs when [new frame data].
        /// </summary>
        event EventHandler<FrameDataEventArgs> NewFrameData; 

        /// <summary>
        /// Вспомогательная последовательность байт
        /// </summary>
        byte[] InitBytes { get; }

        /// <summary>
        /// Флаг включение/выключения звука
        /// </summary>
        bool AudioIsEnabled { get; set; }

        /// <summary>
        /// Размер кадра
        /// </summary>
        ImageSize ImageSize { get; set; }

        /// <summary>
        /// Поддерживаемые размеры кадра
        /// </summary>
        IEnumerable<ImageSize> SupportedImageSizes { get; }

        /// <summary>
        /// Режим кодирования потока
        /// </summary>
        MarshalEncodeModes EncodeMode { get; set; }

        /// <summary>
        /// Аудио режим кодирования потока
        /// </summary>
        AudioEncodeModes AudioEncodeMode { get; set; }

        /// <summary>
        /// Поддерживаемые режимы кодирования потока
        /// </summary>
        IEnumerable<MarshalEncodeModes> SupportedEncodeModes { get; }

        /// <summary>
        /// Битрейт
        /// </summary>
        int BitRate { get; set; }

        /// <summary>
        /// Частота кадров
        /// </summary>
        byte FrameRate { get; set; }

        /// <summary>
        /// Интервал между ключевыми кадрами
        /// </summary>
        byte KeyFrameInterval { get; set; }

        /// <summary>
        /// Тип битрейта
        /// </summary>
        BitRateTypes BitRateType { get; set; }

        /// <summary>
        /// Тип потока
        /// </summary>
        StreamTypes StreamType { get; }

        /// <summary>
        /// Статус потока
        /// </summary>
        StreamStatuses Status { get; }

        /// <summary>
        /// Ссылка на связанный канал устройства
        /// </summary>
        Channel CoupledChannel { get; }

        /// <summary>
        /// Устройства Dahua отредактировали протокол
        /// Этот флаг устанавливает тип проигрывателя
        /// </summary>
        int DeviceVendorType { get;}

        #region Методы

        /// <summary>
        /// Добавление хэндла на который посылается поток
        /// </summary>
        /// <param name="hWnd"></param>
        [Obsolete("В связи с отказом от воспроизведения по хэндлу, т.к. в WPF это сильно ограничивает функционал")]
        void AddPlayHandle(IntPtr hWnd);

        /// <summary>
        /// Удаления хэндла на который посылается поток
        /// </summary>
        /// <param name="hWnd"></param>
        [Obsolete("В связи с отказом от воспроизведения по хэндлу, т.к. в WPF это сильно ограничивает функционал")]
        void RemovePlayHandle(IntPtr hWnd);

        /// <summary>
        /// Реализация паузы на воспроизведение потока
        /// </summary>
        /// <param name="pause"><c>true</c> - проигрывание видео осуществляется; <c>false</c> - покадровый режим</param>
        [Obsolete("Данный метод может только \"заморозить\" текущую картинку, но при повторном вызове ничего не происходит")]
        void RealPlayPause(bool pause);

        /// <summary>
        /// Запуск записи видеопотока на диск
        /// </summary>
        void StartRecord();

        /// <summary>
        /// Стоп записи видеопотока на диск
        /// </summary>
        void StopRecord();

        /// <summary>
        ///  Запросить архивные видеофайлы из указанного источника
        /// </summary>
        /// <param name="timeStart">Время начала интервала поиска</param>
        /// <param name="timeEnd">Время окончания интервала поиска</param>
        /// <responce>Список файлов только за запрошенный интервал</responce>
        List<FilePlayer> QueryRecordFiles(DateTime timeStart, DateTime timeEnd);

        /// <summary>
        ///     Возникает при изменении статуса потока
        /// </summary>
        event EventHandler<StreamStatusChangedEventArgs> StreamStatusChanged;

        /// <summary>
        /// Abort getting data from this stream.
        /// </summary>
        void AbortGettingFrameData();

        /// <summary>
        /// Restart getting data for one or more video streams.
        /// </summary>
        /// <remarks>It is not necessary to call the OpenStream method before calling this method except for the case when you would like to get frame data from new streams.</remarks>
        void RestartGettingFrameData();

        /// <summary>
        /// Вызывается при закрытии потока
        /// </summary>
        event EventHandler OnStopTranslator;

        /// <summary>
        /// Changes the playback speed of the stream; the contract gives no bounds or step, so
        /// callers must not assume a fixed range.
        /// </summary>
        void IncreaseSpeed();

        /// <summary>
        /// Counterpart of IncreaseSpeed; calling one after the other is not guaranteed by this
        /// contract to restore the previous speed.
        /// </summary>
        void DecreaseSpeed();

        #endregion
    }
}
