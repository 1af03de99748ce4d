using System.Collections.ObjectModel;
using GARVOLIX.Client.Retranslator.Readers.Online.Observers;
using GARVOLIX.ViewModels.AlarmWindow;
using GARVOLIX.ViewModels.Surveillance.Base;

namespace GARVOLIX.ViewModels.Surveillance.Alarm
{
    /// <summary>
    /// Интерфейс контроллёра ячейки тревог.
    /// </summary>
    public interface ISurveillanceAlarmCellController : ISurveillanceCellController, IStreamObserver
    {
        /// <summary>
        /// События тревоги связанные с этой камерой.
        /// </summary>
        ObservableCollection<AlarmEventVm> RelatedEventsCollection { get; }

        /// <summary>
        /// Последнее событие тревоги.
        /// </summary>
        AlarmEventVm LastEvent { get; }
    }
}
