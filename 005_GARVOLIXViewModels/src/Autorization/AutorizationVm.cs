/*
 * Hosts the login dialog's widget and turns its outcome into a dialog result. A successful login
 * is passed on through OnLogged, the logged-in user is refreshed and the window closes with true.
 * The widget's close request or CloseCommand closes it with false. The widget can be replaced at
 * any time: each replacement moves the event handlers from the old widget to the new one and
 * announces the new Widget to bindings. IsBlocked is read from the injected block service on every
 * get.
 */
using DevExpress.Xpf.Mvvm;
using System;
using GARVOLIX.ViewModels.Autorization.Interfaces;
using GARVOLIX.ViewModels.Autorization.Strategies;
using GARVOLIX.ViewModels.VmBase;
using GARVOLIX.ViewModels.Helpers;
using System.Windows;
using GARVOLIX.Client.Helper;
using GARVOLIX.Utils;

namespace GARVOLIX.ViewModels.Autorization
{
    public class AutorizationVm : DialogViewModelBase, IAutorizationVm
    {
        #region Services
        private readonly IBlockService _blockService;
        #endregion

        private bool _isWindowControlAvailable;

        #region Commands
        private DelegateCommand _closeCommand;
        #endregion

        public AutorizationVm(IBlockService blockService)
        {
          _blockService = blockService;
          CreateWidget();
          IsWindowControlAvailable = UserSecurityOperationsHelper.IsWindowControlAvailable;
        }

        public bool IsBlocked
        {
            get { return _blockService.IsBlocked; }
        }

        public AutorizationWidget Widget { get; private set; }


    public bool IsWindowControlAvailable
    {
      get { return _isWindowControlAvailable; }
      private set
      {
        _isWindowControlAvailable = value;
        RaisePropertyChanged("IsWindowControlAvailable");
      }
    }

    public void ShowAutorizationWindow()
    {
      // Replaces the current widget with one starting in FindServerAutoState(false), whereas the
      // constructor's widget is built with the widget's own default state.
      CreateWidget(new FindServerAutoState(false));
    }

    public event EventHandler<EventArgs> OnLogged;
        public DelegateCommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new DelegateCommand(() => RaiseCloseWindow(false)));
            }
        }

        private void Widget_OnLogged(object sender, EventArgs e)
        {
            if (OnLogged != null)
                OnLogged(this, e);

            LoggedUser.Instance.Change();
            // Runs after the OnLogged subscribers and the user refresh, and goes through
            // DispatcherHelper.CheckInvokeOnUI so the close request is made on the UI thread.
            DispatcherHelper.CheckInvokeOnUI(() => RaiseCloseWindow(true));
        }

        private void Widget_OnClose(object sender, EventArgs e)
        {
            RaiseCloseWindow(false);
        }

        private void CreateWidget(IAutorizationBaseState state = null)
        {
            if (Widget != null)
            {
                // Detaching first keeps a replaced widget from still logging in or closing this
                // dialog.
                Widget.OnLogged -= Widget_OnLogged;
                Widget.OnClose -= Widget_OnClose;
            }

            Widget = state == null
                ? new AutorizationWidget()
                : new AutorizationWidget(state);
            Widget.OnLogged += Widget_OnLogged;
            Widget.OnClose += Widget_OnClose;
            RaisePropertyChanged("Widget");
        }
    }
}
