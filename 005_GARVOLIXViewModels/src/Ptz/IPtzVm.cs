using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.MarshalObjects.Marshal.Ptz;

namespace GARVOLIX.ViewModels.Ptz
{
    /// <summary>
    /// Интерфейс модели управления PTZ камерой.
    /// </summary>
    public interface IPtzVm : IDisposable
    {
        /// <summary>
        /// The interface does not tie this flag to IsPtz or to PtzVm being present, so callers see
        /// each value on its own.
        /// </summary>
        bool IsPtzEnabled { get; }
        IEnumerable<int> PtzPresetNumberCollection { get; }
        /// <summary>
        /// This is a plain int, and the interface does not require it to be one of
        /// PtzPresetNumberCollection.
        /// </summary>
        int SelectedPtzPresetNumber { get; set; }
        /// <summary>
        /// The preset, tour and scan flags are three separate settable booleans, so nothing here
        /// enforces that only one is set at a time.
        /// </summary>
        bool IsPtzPresetRadioBtnChecked { get; set; }
        bool IsPtzTourRadioBtnChecked { get; set; }
        bool IsPtzScanRadioBtnChecked { get; set; }
        IEnumerable<int> PtzTourNumberCollection { get; }
        int SelectedPtzTourNumber { get; set; }
        byte MinPtzSpeed { get; }
        byte MaxPtzSpeed { get; }
        /// <summary>
        /// Stored as a byte, so the value can only be 0 to 255. MinPtzSpeed and MaxPtzSpeed are
        /// exposed alongside it, but the interface does not clamp to them.
        /// </summary>
        byte PtzSpeed { get; set; }
        DelegateCommand PtzGoToPresetCommand { get; }
        DelegateCommand PtzTourStartCommand { get; }
        DelegateCommand PtzTourStopCommand { get; }
        DelegateCommand PtzLineScanStartCommand { get; }
        DelegateCommand PtzLineScanStopCommand { get; }
        bool IsMousePtzOperationsActivated { get; set; }
        bool IsMousePtzButtonVisible { get; }

        /// <summary>
        /// Команда перемещения PTZ камеры.
        /// </summary>
        /// <param name="ptzParams">Параметры команды.</param>
        void PtzMoveOperationStart(PtzParams ptzParams);

        /// <summary>
        /// Команда остановки перемещения камеры.
        /// </summary>
        /// <param name="ptzDirectionCommand">Направления команды остановки.</param>
        void PtzMoveOperationStop(PtzDirection ptzDirectionCommand);

        /// <summary>
        /// Проверка доступности PTZ камеры.
        /// </summary>
        Task<bool> CheckPtzEnabled();

        /// <summary>
        /// Загрузка данных для компонентов интерфейса.
        /// </summary>
        Task<bool> LoadAsync();

        /// <summary>
        /// Событие активации\деактивации функции "Управление PT камерой мышкой при зажатой кнопке мыши".
        /// </summary>
        event EventHandler<MouseOperationsArgs> OnMouseActivated;
    }
}
