/*
 * Event data for closing a restart window, with IsRestart defaulting to true.
 */
using System;

namespace GARVOLIX.ViewModels.Restart
{
    public class RestartWindowCloseEventArgs : EventArgs
    {
        public bool IsRestart { get; private set; }

        public RestartWindowCloseEventArgs(bool isRestart = true)
        {
            IsRestart = isRestart;
        }
    }
}
