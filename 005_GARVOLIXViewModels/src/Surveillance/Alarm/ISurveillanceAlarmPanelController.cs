using GARVOLIX.ViewModels.AlarmWindow;
using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.ViewModels.Surveillance.Alarm
{
    /// <summary>
    /// Контроллёр панели тревог.
    /// </summary>
    public interface ISurveillanceAlarmPanelController : ISurveillanceLayoutPanelController
    {
        /// <summary>
        /// Получить позицию ячейки для события.
        /// </summary>
        /// <param name="eventVm">Событие.</param>
        /// <returns>Позиция ячеёки.</returns>
        int GetCellPositionForEvent(AlarmEventVm eventVm);
    }
}
