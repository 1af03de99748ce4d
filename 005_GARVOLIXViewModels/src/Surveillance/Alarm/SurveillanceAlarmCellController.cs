/*
 * Keeps one alarm-panel cell's status text in step with perimeter stream status reports. The
 * constructor subscribes to the shared perimeter instance's status event. Each report is filtered
 * down to this cell's channel and mapped to a text that the view shows, and DisposeInternal
 * unsubscribes. The cell also holds an observable list of alarm events, and LastEvent exposes the
 * last item of that list.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using GARVOLIX.Client.Retranslator;
using GARVOLIX.Client.Retranslator.Readers.Online.Observers;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.TaskClient.Perimeters.PerimeterEventArgs;
using GARVOLIX.ViewModels.AlarmWindow;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.ViewInterfaces;

namespace GARVOLIX.ViewModels.Surveillance.Alarm
{
    /// <summary>
    /// Контроллер ячейки панели тревог
    /// </summary>
    public class SurveillanceAlarmCellController : BaseSurveillanceCellController<ISurveillanceAlarmPanelController, ISurveillanceAlarmCellView>, ISurveillanceAlarmCellController
    {
        /// <summary>
        /// This is a shared instance, so the subscription made in the constructor outlives this
        /// cell unless DisposeInternal removes it.
        /// </summary>
        private readonly ISystemPerimeters _systemPerimeters = SystemPerimeters.Instance;

        public SurveillanceAlarmCellController(ISurveillanceAlarmPanelController panelController, clSurvCell survCell) : base(panelController, survCell)
        {
            _systemPerimeters.OnPerimeterStreamStatusChanged += _systemPerimeters_OnPerimeterStreamStatusChanged;
            RelatedEventsCollection = new ObservableCollection<AlarmEventVm>();
        }

        /// <summary>
        /// Все тревоги канала
        /// </summary>
        public ObservableCollection<AlarmEventVm> RelatedEventsCollection { get; private set; }

        /// <summary>
        /// Данные последней тревоги канала
        /// </summary>
        public AlarmEventVm LastEvent { get { return RelatedEventsCollection.LastOrDefault(); } }

        private void _systemPerimeters_OnPerimeterStreamStatusChanged(object sender, PerimeterStreamStatusChangedEventArgs e)
        {
            PerimeterStreamStatusChangedExecute(e);
        }

        private void PerimeterStreamStatusChangedExecute(PerimeterStreamStatusChangedEventArgs eventData)
        {
            // Status reports for every channel reach every cell, and only those whose ChannelGuid
            // matches this cell's channel change its text.
            if (eventData == null 
                || eventData.ChannelGuid != Channel.Guid)
                return;

            switch (eventData.Status)
            {
                case StreamStatus.Active:
                    // Empty text clears any earlier fault or connecting message once the stream is
                    // active again.
                    _view.SetStatus("");
                    break;
                case StreamStatus.VideoTimeoutFault:
                    _view.SetStatus(Resources.SurvCell_PlayerMessage_VideoUnavailable);
                    break;
                // Inactive (the old "Lock") leaves the current status text unchanged.
                case StreamStatus.Inactive:
                    //блокировкой наблюдения из-за периметра никто не пользуется, текущая реализация работает с этим ограничением 
                    break;
                case StreamStatus.TryConnecting:
                    _view.SetStatus(Resources.SurvCell_PlayerMessage_TryConnecting);
                    break;
                // Any StreamStatus value not handled above throws from inside the event handler.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        // Освобождение ресурсов
        protected override void DisposeInternal()
        {
            base.DisposeInternal();
            // Unsubscribing stops the shared perimeter instance from keeping this disposed cell
            // reachable and calling into its view.
            _systemPerimeters.OnPerimeterStreamStatusChanged -= _systemPerimeters_OnPerimeterStreamStatusChanged;
        }
    }
}
