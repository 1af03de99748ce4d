using System;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Retranslator.Readers.Online.Observers;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.ViewModels.Ptz;

namespace GARVOLIX.ViewModels.Surveillance.Base
{
    /// <summary>
    /// Контроллёр ячейки.
    /// </summary>
    public interface ISurveillanceCellController : IBaseController, IStreamObserver, IMenuCommands, IDisposable
    {
        /// <summary>
        /// Выделена ячейка.
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// This flag is read-only and kept apart from PtzVm. The interface does not state that
        /// PtzVm is non-null only when this is true, so code reaching PtzVm should not depend on
        /// that link.
        /// </summary>
        bool IsPtz { get; }

        /// <summary>
        /// Вьюмодель управления PTZ камерой.
        /// </summary>
        IPtzVm PtzVm { get; }

        /// <summary>
        /// Канал.
        /// </summary>
        clChannel Channel { get; }

        /// <summary>
        /// Ячейка конфигурации.
        /// </summary>
        clSurvCell SurvCell { get; }

        /// <summary>
        /// Позиция.
        /// </summary>
        int Position { get; set; }

        /// <summary>
        /// Тип потока.
        /// </summary>
        GARVOLIX.MarshalObjects.Marshal.Device.MarshalStreamTypes StreamType { get; }

        /// <summary>
        /// Это записывается вручную?
        /// </summary>
        bool IsManualRecord { get; }

        /// <summary>
        /// Ячейка развернута?
        /// </summary>
        bool IsExpand { get; }

        /// <summary>
        /// Sets the expanded state and the cell's icon without resizing the panel (the caller is
        /// already on the UI thread laying the cell out).
        /// </summary>
        void SetExpandOnUi(bool isExpand);

        /// <summary>
        /// The cell's WinForms control (its view).
        /// </summary>
        System.Windows.Forms.Control Control { get; }

        /// <summary>
        /// Это уничтожено?
        /// </summary>
        bool IsDisposing { get; }

        /// <summary>
        /// Инициализация.
        /// </summary>
        void Initialization();

        /// <summary>
        /// Непосредственный старт.
        /// </summary>
        void StartVideo();

        /// <summary>
        /// Закрытие.
        /// </summary>
        void Close();

        /// <summary>
        /// Закрыть все.
        /// </summary>
        void CloseAll();

        /// <summary>
        /// Раскрыть.
        /// </summary>
        void Expand();

        /// <summary>
        /// Аналогично.
        /// </summary>
        /// <param name="cellVm">Вьюмодель ячейки.</param>
        bool IsSimilar(ISurveillanceCellController cellVm);

        /// <summary>
        /// Начать запись.
        /// </summary>
        void StartRecord();

        /// <summary>
        /// Остановить запись.
        /// </summary>
        void StopRecord();

        /// <summary>
        /// Сохранить снановк.
        /// </summary>
        void SaveSnapshot();

        /// <summary>
        /// Включить звук.
        /// </summary>
        bool SoundSwitchOn();

        /// <summary>
        /// Проверить права пользователя.
        /// </summary>
        void CheckUserRights();
    }
}
