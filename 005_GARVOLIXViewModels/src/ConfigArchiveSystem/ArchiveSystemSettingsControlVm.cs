/*
 * View model for the archive settings screen, with three tabs that all share one server list:
 * video archive, snapshot archive and record modes. Changing SelectedIndex initializes the child
 * view model of that tab with the shared list. Initialization runs once and selects tab 0, which
 * sets up the video archive before the server list itself is initialized. Perimeter changes from
 * SystemPerimeters are wrapped as clDevice and forwarded to the video archive and record-mode view
 * models. Refresh does nothing until Initialization has run.
 */
using System;
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Device;
using GARVOLIX.MarshalObjects.NodePerimeter.PerimeterEventArgs;
using GARVOLIX.TaskClient.Perimeters;
using GARVOLIX.TaskClient.Tasks;
using GARVOLIX.ViewModels.ConfigArchiveSystem.Interfaces;
using GARVOLIX.ViewModels.ListServers;

namespace GARVOLIX.ViewModels.ConfigArchiveSystem
{
    public class ArchiveSystemSettingsControlVm : ViewModelBase, IArchiveSystemSettingsControlVm
    {
        /// <summary>
        /// Set only at the end of Initialization, so a second call returns at once.
        /// </summary>
        private bool _isInitialized = false;
        private int _selectedIndex;
        private readonly ISystemPerimeters _systemPerimeters = SystemPerimeters.Instance;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="listServersControlVm"></param>
        /// <param name="videoArchiveVm"></param>
        /// <param name="snapshotArchiveVm"></param>
        /// <param name="recordModesVm"></param> 
        public ArchiveSystemSettingsControlVm(IListServersControlVm listServersControlVm,
            IVideoArchiveViewModel videoArchiveVm,
            SnapshotArchiveDialogs.Interfaces.ISnapshotArchiveViewModel snapshotArchiveVm, 
            IRecordModesViewModel recordModesVm)
        {
            ListServersControl = listServersControlVm;
            VideoArchiveViewModel = videoArchiveVm;
            SnapshotArchiveViewModel = snapshotArchiveVm;
            RecordModesViewModel = recordModesVm;
            // Subscribed in the constructor, so perimeter changes are forwarded even before
            // Initialization.
            _systemPerimeters.OnPerimeterChanged += _systemPerimeters_OnPerimeterChanged;
        }

        /// <summary>
        /// Признак выполненной инициализации
        /// </summary>
        public bool IsInitialized
        {
            get { return _isInitialized; }
        }

        void _systemPerimeters_OnPerimeterChanged(object sender, PerimeterChangedEventArgs e)
        {
            var perimeter = e.EventChanged;
            // An event with no perimeter data is ignored.
            if (perimeter == null) return;

            var device = new clDevice(perimeter.Device);
            VideoArchiveViewModel.PerimeterChanged(device, perimeter.State);
            RecordModesViewModel.PerimeterChanged(device, perimeter.State);
        }

        void VideoArchiveViewModel_OnSaved(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Возвращает или задает индекс выбранной вкладки
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // Tab setup runs on every assignment, even when the same index is set again, and
                // it runs before PropertyChanged is raised.
                _selectedIndex = value;
                InitializationTab(value);
                RaisePropertyChanged("SelectedIndex");
            }
        }

        /// <summary>
        /// ViewModel стандартного списка серверов
        /// </summary>
        public IListServersControlVm ListServersControl { get; private set; }

        public IVideoArchiveViewModel VideoArchiveViewModel { get; private set; }

        public SnapshotArchiveDialogs.Interfaces.ISnapshotArchiveViewModel SnapshotArchiveViewModel { get; private set; }

        public IRecordModesViewModel RecordModesViewModel { get; private set; }

        /// <summary>
        /// Инициализация
        /// </summary>
        public void Initialization()
        {
            if (_isInitialized)
                return;

            // Setting this through the property initializes the video archive tab with
            // ListServersControl before ListServersControl.Initialization runs.
            SelectedIndex = 0;
            // Removing before adding keeps exactly one OnSaved subscription.
            VideoArchiveViewModel.OnSaved -= VideoArchiveViewModel_OnSaved;
            VideoArchiveViewModel.OnSaved += VideoArchiveViewModel_OnSaved;
            ListServersControl.Initialization();
            _isInitialized = true;
        }

        /// <summary>
        /// Обновляет выбранный сервер и информацию по конфигурации
        /// </summary>
        public void Refresh()
        {
            if (!_isInitialized)
                return;

            VideoArchiveViewModel.Refresh();
            RecordModesViewModel.Refresh();
        }

        /// <summary>
        /// Инициализация tabs(КОНКРЕТНАЯ ВКЛАДКА)
        /// </summary>
        /// <param name="index"></param>
        public void InitializationTab(int index)
        {
            // Any index other than 0, 1 or 2 initializes nothing.
            switch (index)
            {
                case 0:
                    VideoArchiveViewModel.Initialization(ListServersControl);
                    break;
                case 1:
                    SnapshotArchiveViewModel.Initialization(ListServersControl);
                    break;
                case 2:
                    RecordModesViewModel.Initialization(ListServersControl);
                    break;
            }
        }
    }
}
