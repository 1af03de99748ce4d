/*
 * One state of the authorization flow, holding the server, credentials and a status message and
 * offering login, auto-find, manual and close commands. Initialization prepares the state. It
 * hands control on by raising OnNextState with the next state and reports success or closing
 * through OnLogged and OnClose.
 */
using DevExpress.Xpf.Mvvm;
using GARVOLIX.Client.Configs;
using GARVOLIX.ViewModels.Autorization.Interfaces;
using System;
using System.Windows;

namespace GARVOLIX.ViewModels.Autorization.Strategies
{
    public interface IAutorizationBaseState
    {
        string Message { get; }
        clConfigServer Server { get; }

        string UserName { get; set; }
        string Password { get; set; }
        bool IsInProcessingFind { get; }

        DelegateCommand LoginCommand { get; }
        DelegateCommand AutoFindCommand { get; }
        DelegateCommand ManualCommand { get; }
        Visibility ManualCommandVisibility { get; }
        DelegateCommand CloseCommand { get; }

        void Initialization();

        event StateHandler OnNextState;
        event EventHandler OnLogged;
        event EventHandler<EventArgs> OnClose;
    }

    public delegate void StateHandler(IAutorizationBaseState state);
}
