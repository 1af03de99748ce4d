using GARVOLIX.Client.Device;
using GARVOLIX.Client.Retranslator.Readers.Online.Observers;
using System.Collections.ObjectModel;
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.MarshalObjects.Marshal.Device;
using GARVOLIX.ViewModels.Ptz;
using GARVOLIX.Client.SurvGrid;
using DevExpress.Xpf.Editors;
using GARVOLIX.ViewModels.AlarmWindow;
using GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs;

namespace GARVOLIX.ViewModels.Surveillance
{
    /// <summary>
    /// View model for one live-view cell; it receives stream data as an observer and must be
    /// disposed to free the stream.
    /// </summary>
    public interface ISurvCellViewModel : IStreamObserver, IDisposable
    {
        #region Props

        IPtzVm PtzVm { get; }

        clSurvCell SurvCell { get; }

        clChannel Channel { get; }

        AlarmEventVm LastEvent { get; }

        /// <summary>
        /// Whether this cell's layout can be edited by the current user.
        /// </summary>
        bool IsSurveillanceEditAvailable { get; }

        bool IsCellEnabled { get; }

        bool IsSelected { get; set; }
        
        /// <summary>
        /// Время на видеопанели канала
        /// </summary>
        String ServerTime { get; }
        
        /// <summary>
        /// Имя устройства
        /// </summary>
        string DeviceName { get;  }

        /// <summary>
        /// Имя канала
        /// </summary>
        string ChannelName { get;  }

        /// <summary>
        /// Кодек
        /// </summary>
        string EncodeType { get; }

        /// <summary>
        /// Информация о видеопотоке, отображаемая на видеопанели.
        /// </summary>
        VisibleFormatParameters VisibleFormatParameters { get; set; }

        /// <summary>
        /// Stream shown now; SelectStream changes it and may save the choice.
        /// </summary>
        MarshalStreamTypes SelectedStream { get; set; }
        
        double SurveillanceCellWidth { get; set; }

        /// <summary>
        /// True for recording started by hand from this cell, apart from any scheduled recording.
        /// </summary>
        bool IsManualRecorded { get; set; }

        /// <summary>
        /// True while the channel records in any mode, which drives the record toggle and its
        /// tooltip.
        /// </summary>
        bool IsAnyTypeRecording { get; set; }

        string AnyToggleToolTip { get; }

        ObservableCollection<AlarmEventVm> RelatedEventsCollection { get; }

        bool KeepAspectRatio { get; set; }

        bool IsSoundSwitchOn { get; set; }

	    #endregion

        #region Methods

        /// <summary>
        /// Run before AttachToSurveillanceCell so the cell has its channel and settings.
        /// </summary>
        void Initialization();

        /// <summary>
        /// Подключения к видеопотоку ячейки ViewModel
        /// </summary>
        void AttachToSurveillanceCell();

        /// <summary>
        /// Отключения ячейки ViewModel от видеопотока
        /// </summary>
        void DetachFromSurveillanceCell();
        
        /// <summary>
        /// Включить запись
        /// </summary>
        void StartRecord();

        /// <summary>
        /// Отключить запись
        /// </summary>
        void StopRecord();

        /// <summary>
        /// Выбор лучшего боместа для канала
        /// </summary>
        void SelectBestStream();

        /// <summary>
        /// Выбор выбранного тракта для канала
        /// </summary>
        /// <param name="streamType"></param>
        /// <param name="saveStreamType"></param>
        void SelectStream(MarshalStreamTypes streamType, bool saveStreamType = true);

        /// <summary>
        /// Закрыть ячейку
        /// </summary>
        void CloseCell();

        /// <summary>
        /// Развернуть ячейку
        /// </summary>
        void Expand();

        /// <summary>
        /// Свернуть ячейку
        /// </summary>
        void Collapse();

        /// <summary>
        /// Свернуть ячейку при перетаскивании
        /// </summary>
        void CollapseOnDragEnd();

        /// <summary>
        /// Raises DetachRequest so the owning grid detaches the cell, rather than the cell doing it
        /// itself.
        /// </summary>
        void RequestDetach();

		/// <summary>
		/// Re-reads the panel settings and raises OnVideoPanelSettingChanged.
		/// </summary>
		void RaiseVideoPanelSettingChanged();

        /// <summary>
        /// Updates the time shown only when serverId matches this cell's server.
        /// </summary>
        void SetServerTime(string serverId, DateTime date);

        void LoadCodecInfo();

        /// <summary>
        /// Raises ReconnectCellRequest so the owner reopens the stream.
        /// </summary>
        void ReconnectCell();

        #endregion
    
        #region Events

        /// <summary>
        /// The grid acts on these requests, as the cell does not remove or resize itself.
        /// </summary>
        event EventHandler CloseRequest;
        event EventHandler ExpandRequest;
        event EventHandler CollapseRequest;
        event EventHandler CollapseOnDragEndRequest;
        event EventHandler DetachRequest;
	    
        event EventHandler<PlayerPanelMessageEventArgs> PlayerPanelMessageChanged;
        
        event EventHandler ReconnectCellRequest;
        /// <summary>
        /// Raised when playback starts, so the owner can update for the new stream.
        /// </summary>
        event EventHandler<PlayerTranslationStartingEventArgs> PlayerTranslationStarted;
		event EventHandler<PlayerAspectRatioChangedEventArgs> PlayerAspectChanged;

        /// <summary>
        /// Raised when recording starts or stops from this cell.
        /// </summary>
        event EventHandler<SurveillanceCellRecordEventArgs> OnSurveillanceCellRecord;
		
		event EventHandler OnVideoPanelSettingChanged;

	    #endregion
    }
}
