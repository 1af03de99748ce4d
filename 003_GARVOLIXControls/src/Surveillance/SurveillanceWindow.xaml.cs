/*
 * Shows an online surveillance view model in a window and records the window's position and size
 * in the shared SurveillanceWindowState singleton, keyed by that view model. The constructor binds
 * the view model, subscribes to its window-state query and, when present, to the saved-grids
 * remove request. OnClosed undoes both subscriptions, drops the state entry and disposes the view
 * model. CanOperateWindow combines the user's security rights with CanForcedClose.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using GARVOLIX.Controls.WindowBase;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.ViewModels.Helpers;
using GARVOLIX.ViewModels.Surveillance;
using GARVOLIX.ViewModels.Surveillance.Online;
using GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs;
using GARVOLIX.Client.SystemMaintenance;
using GARVOLIX.TaskClient.Tasks;

namespace GARVOLIX.Controls.Surveillance
{
    public partial class SurveillanceWindow : GarvolixWindowCollapsableTitleFooter, IForcedCloseableWindow
    {
        private readonly SurveillanceWindowState _windowState = SurveillanceWindowState.Instance;

        public ISurveillanceOnlineVm ViewModel
        {
            get { return DataContext as ISurveillanceOnlineVm; }
        }

        public override bool CanOperateWindow
        {
            get
            {
                // True when online and window control are both available, or when CanForcedClose
                // is set. For example, online available but window control denied gives false
                // unless a forced close is allowed.
                return !(!UserSecurityOperationsHelper.IsOnlineAvailable || !UserSecurityOperationsHelper.IsWindowControlAvailable)
                    || CanForcedClose;
            }
        }

        public SurveillanceWindow(ISurveillanceOnlineVm surveillanceVm)
        {
            InitializeComponent();

            if (surveillanceVm == null)
            {
                throw new ArgumentNullException("surveillanceVm");
            }

            DataContext = surveillanceVm;

            // Evaluated once here, while CanForcedClose is still false, so only the security
            // rights decide the initial state.
            EnableWindowElements(CanOperateWindow, false);

            surveillanceVm.GetWindowStateEvent += SurveillanceVm_GetWindowStateEvent;

            if (surveillanceVm.SavedGridsListBoxVm != null)
            {
                surveillanceVm.SavedGridsListBoxVm.RemoveRequest += SavedGridsListBoxVm_RemoveRequest;
            }
        }

        public override bool Activate()
        {
            bool result = base.Activate();
            OpenedWindowsList.Instance.ShowModalWindow();
            return result;
        }

        protected override void OnClosed(EventArgs e)
        {
            var viewModel = DataContext as ISurveillanceOnlineVm;

            if (viewModel != null)
            {
                // Removing the entry keeps the singleton from holding state for a window that is
                // gone. The view model is disposed last, after both handlers are detached.
                _windowState.RemoveByKey(viewModel);
                viewModel.GetWindowStateEvent -= SurveillanceVm_GetWindowStateEvent;
                if (viewModel.SavedGridsListBoxVm != null)
                {
                    viewModel.SavedGridsListBoxVm.RemoveRequest -= SavedGridsListBoxVm_RemoveRequest;
                }
                viewModel.Dispose(); 
            }

            base.OnClosed(e);
        }

        private void SurveillanceWindow_OnLocationChanged(object sender, EventArgs e)
        {
            clWindowProperties surveillanceWindowState = _windowState.Get(ViewModel);

            surveillanceWindowState.Left = (float)Left;
            surveillanceWindowState.Top = (float)Top;
        }

        private void SurveillanceWindow_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var window = sender as Window;
            // Sizes are recorded only in the Normal state, so maximizing or minimizing does not
            // overwrite the saved restore size.
            if ((window == null) || (window.WindowState != WindowState.Normal))
            {
                return;    
            }
                
            clWindowProperties surveillanceWindowState = _windowState.Get(ViewModel);

            surveillanceWindowState.Height = (float)Height;
            surveillanceWindowState.Width = (float)Width;
        }

        private void SurveillanceVm_GetWindowStateEvent(object sender, WindowStateEventArgs args)
        {
            // Answers the view model's query by writing the window's current state into the event
            // arguments.
            args.State = WindowState;
        }

        private void SavedGridsListBoxVm_RemoveRequest(object sender, MessageBoxEventArgs args)
        {
            // The message box is owned by this window, and the removal is confirmed only when the
            // user picks Ok.
            args.DialogResult = (MessageBoxTask.RunTask(args.Message, true, this) ==
                                 DialogResultForm.Ok);
        }

        public bool CanForcedClose { get; set; }
    }
}
