using System;
using GARVOLIX.Client.SurvGrid;
using GARVOLIX.ViewModels.Surveillance.Base;
using GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs;
using GARVOLIX.ViewModels.TreeViewControl.ConcreteViewModels;

namespace GARVOLIX.ViewModels.Surveillance.Online
{
    /// <summary>
    /// Окно онлайн-наблюдения: раскладка, выбранная в списке сохранённых раскладок, и дерево
    /// устройств, двойной щелчок в котором добавляет каналы в окно.
    /// </summary>
    public class SurveillanceOnlineVm : BaseSurveillanceVm<ISurveillanceOnlinePanelController>, ISurveillanceOnlineVm
    {
        private readonly ISavedGridsListBoxVm _savedGridsListBoxVm;
        private TreePerimeterVm _deviceTree;

        public SurveillanceOnlineVm()
        {
            _savedGridsListBoxVm = new GARVOLIX.ViewModels.Surveillance.SavedGridsListBoxVm();
            _savedGridsListBoxVm.OnSelectedSurveillanceChanged += SavedGridsListBoxVm_OnSelectedSurveillanceChanged;
        }

        public ISavedGridsListBoxVm SavedGridsListBoxVm
        {
            get { return _savedGridsListBoxVm; }
        }

        /// <summary>
        /// The device tree exists once the user is initialised (InitializeUser).
        /// </summary>
        public bool IsDeviceTreeOpen
        {
            get { return _deviceTree != null; }
        }

        public TreePerimeterVm DeviceTree
        {
            get { return _deviceTree; }
        }

        public event EventHandler<WindowStateEventArgs> GetWindowStateEvent;

        /// <summary>
        /// Prepares the window for the user now logged in: the saved layouts and schemes he sees
        /// and his device tree.
        /// </summary>
        public void InitializeUser()
        {
            _savedGridsListBoxVm.Initialization();
            if (_deviceTree == null)
            {
                _deviceTree = new TreePerimeterVm(this);
                RaisePropertyChanged("DeviceTree");
                RaisePropertyChanged("IsDeviceTreeOpen");
            }
            CheckUserRights();
        }

        /// <summary>
        /// Asks the window for its state; without a window listening the state stays the default.
        /// </summary>
        public WindowStateEventArgs RaiseGetWindowStateEvent()
        {
            var args = new WindowStateEventArgs();
            var handler = GetWindowStateEvent;
            if (handler != null)
                handler(this, args);
            return args;
        }

        public override void SetPanel(ISurveillanceOnlinePanelController panelController)
        {
            base.SetPanel(panelController);
            _panelController.SavedGridsListBoxVm = _savedGridsListBoxVm;
        }

        protected override ISurveillanceCellController CreateCellVm(ISurveillanceOnlinePanelController panelController, clSurvCell survCell)
        {
            return new SurveillanceOnlineCellController(panelController, survCell);
        }

        protected override void DisposeInternal()
        {
            base.DisposeInternal();
            _savedGridsListBoxVm.OnSelectedSurveillanceChanged -= SavedGridsListBoxVm_OnSelectedSurveillanceChanged;
            _savedGridsListBoxVm.Dispose();
            if (_deviceTree != null)
                _deviceTree.Dispose();
        }

        private void SavedGridsListBoxVm_OnSelectedSurveillanceChanged(object sender, SurveillanceChangedEventArgs e)
        {
            Initialization(e.Surveillance);
        }
    }
}
