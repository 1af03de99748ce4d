/*
 * Authorization view model that reports blocking, exposes a widget, shows the login window and
 * raises OnLogged.
 */
using GARVOLIX.ViewModels.Autorization.Strategies;
using System;

namespace GARVOLIX.ViewModels.Autorization.Interfaces
{
    public interface IAutorizationVm
    {
        bool IsBlocked { get; }
        AutorizationWidget Widget { get; }

        void ShowAutorizationWindow();

        event EventHandler<EventArgs> OnLogged;
    }
}
