/*
 * Hosts three child settings view models as tabs and forwards perimeter changes to them. The
 * constructor stores the server list control and the three children, then subscribes to perimeter
 * change events from the shared SystemPerimeters instance. Each event is turned into one clDevice,
 * which is passed with the new state to every child. Switching tabs refreshes the server list,
 * initializes the child for that tab and copies its header into SelectedTabItemHeader. The file
 * also defines the event arguments for a record folder change, with an optional delete flag.
 */
using System;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.NodePerimeter;
using GARVOLIX.MarshalObjects.NodePerimeter.PerimeterEventArgs;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.ViewModels.ListServers;
using GARVOLIX.ViewModels.Configs.ConfigArchiveSystem.Interfaces;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.ViewModels.Configs.ConfigArchiveSystem
{
    /// <summary>
    /// ViewModels окна с закладками видеоархива, режимов записи и непрерывной записи
    /// </summary>
    public class ArchiveSystemSettingsControlVm : TabMain, IArchiveSystemSettingsControlVm
    {
        /// <summary>
        /// Tab indexes read by SwitchTabPage: 0 selects VideoArchiveVm, 1 selects RecordModesVm and
        /// 2 selects ContinuousRecordModeVm.
        /// </summary>
        private const int IndexVideoArchiveVm = 0;
        private const int IndexIndexVideoArchiveReserveVm = 1;
        private const int IndexQuickKeyDeviceVm = 2;

        #region Fields

        /// <summary>
        /// Taken from SystemPerimeters.Instance, so every instance of this view model listens to
        /// the same perimeter event source.
        /// </summary>
        private readonly ISystemPerimeters _systemPerimeters = SystemPerimeters.Instance;
        private IListServersControlVm _listServersControl;

        #endregion Fields

        #region Конструкторы
        public ArchiveSystemSettingsControlVm(
            IListServersControlVm listServersControlVm,
            IVideoArchiveVm videoArchiveVm,
            IRecordModesVm recordModesVm,
            IContinuousRecordModeVm continuousRecordModeVm)
        {
            ListServersControl = listServersControlVm;
            VideoArchiveVm = videoArchiveVm;
            RecordModesVm = recordModesVm;
            ContinuousRecordModeVm = continuousRecordModeVm;

            // подписка на изменения прав периметра
            _systemPerimeters.OnPerimeterChanged += _systemPerimeters_OnPerimeterChanged; 
        }
        #endregion Конструкторы

        #region Обработчики событий

        /// <summary>
        /// Notifies the children in a fixed order: video archive, then record modes, then
        /// continuous record.
        /// </summary>
        private void _systemPerimeters_OnPerimeterChanged(object sender, PerimeterChangedEventArgs e)
        {
            try
            {
                PerimeterChanged eventChanged = e.EventChanged;
                // An event with no change data notifies no child.
                if (eventChanged == null)
                    return;

                // One clDevice is built per event and shared by all three children.
                clDevice device = new clDevice(eventChanged.Device);

                    
                VideoArchiveVm.PerimeterChanged(device, eventChanged.State);


                RecordModesVm.PerimeterChanged(device, eventChanged.State);
                ContinuousRecordModeVm.PerimeterChanged(device, eventChanged.State);
                
            }
            catch (Exception exception)
            {
                // Only the message is logged and the exception is swallowed. If VideoArchiveVm
                // throws, RecordModesVm and ContinuousRecordModeVm are not notified for that
                // event.
                Logger.Error(exception.Message);
            }
        }
        #endregion Обработчики событий

        #region properties
        public IListServersControlVm ListServersControl
        {
            get
            {
                return _listServersControl;
            }

            private set
            {
                _listServersControl = value;
            }
        }

        public IVideoArchiveVm VideoArchiveVm { get; private set; }


        public IRecordModesVm RecordModesVm { get; private set; }


        public IContinuousRecordModeVm ContinuousRecordModeVm { get; private set; }
        #endregion

        #region methods
        protected override void SwitchTabPage(int index)
        {
            // Runs on every switch, whatever the index.
            ListServersControl.Initialization();

            // An index outside 0 to 2 initializes only the server list and leaves
            // SelectedTabItemHeader unchanged.
            switch (index)
            {
                case IndexVideoArchiveVm:
                    VideoArchiveVm.Initialization();
                    SelectedTabItemHeader = VideoArchiveVm.Header;
                    break;
                case IndexIndexVideoArchiveReserveVm:
                    RecordModesVm.Initialization(); 
                    SelectedTabItemHeader = RecordModesVm.Header;
                    break;
                case IndexQuickKeyDeviceVm:
                    ContinuousRecordModeVm.Initialization(); 
                    SelectedTabItemHeader = ContinuousRecordModeVm.Header;
                    break;
            }
        }
        #endregion

    }

    /// <summary>
    /// Событие при получении сообщения о загрузки в диалоги
    /// </summary>
    public class ChangeFolderDialogEventArgs : EventArgs
    {
        /// <summary>
        /// Изменения папки
        /// </summary>
        public IRecordFolderVm RecordFolderVm { get; private set; }
        /// <summary>
        /// True when the folder is being removed; false by default through the constructor's
        /// optional parameter.
        /// </summary>
        public bool IsDelete { get; private set; }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="isDelete">Операция удаления элемента</param>
        public ChangeFolderDialogEventArgs(IRecordFolderVm recordFolderVm, bool isDelete = false)
        {
            RecordFolderVm = recordFolderVm;
            IsDelete = isDelete;
        }
    }
}
