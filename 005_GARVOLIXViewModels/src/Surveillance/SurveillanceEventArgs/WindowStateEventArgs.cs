/*
 * Event arguments carrying a WPF WindowState value, kept in a plain backing field with no change
 * notification.
 */
using System;
using System.Windows;
using GARVOLIX.Client.Archive;
using GARVOLIX.Client.Device;

namespace GARVOLIX.ViewModels.Surveillance.SurveillanceEventArgs
{
    public class WindowStateEventArgs : EventArgs
    {
        private WindowState _state;
        public WindowState State
        {
            get { return _state; }
            set { _state = value; }
        }
    }
}
