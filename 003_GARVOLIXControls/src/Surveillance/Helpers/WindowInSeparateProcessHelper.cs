/*
 * Base for helpers that own a window living in another process: it keeps the Process and its
 * window handle, and subclasses supply minimize, restore and activate.
 */
using System;
using System.Diagnostics;

namespace GARVOLIX.Controls.Surveillance.Helpers
{
    public abstract class WindowInSeparateProcessHelper
    {
        protected Process _process;
        protected IntPtr _hWnd = IntPtr.Zero;
        protected string _pathToProccess;


        public abstract void MinimizeWindow();

        public abstract void RestoreWindow();

        public void KillProccess()
        {
            if (_process != null && !_process.HasExited)
            {
                try
                {
                    _process.Kill();
                    // Calls the exit handler directly so the stored process and handle are cleared
                    // at once; Kill throws InvalidOperationException when the process has already
                    // exited, and that is ignored here.
                    Window_ProcessOnExited(this, EventArgs.Empty);
                }
                catch (InvalidOperationException e)
                {
                }
            }
        }

        protected virtual void Window_ProcessOnExited(object sender, EventArgs eventArgs)
        {
            if (_process != null)
            {
                _process = null;
                _hWnd = IntPtr.Zero;
            }
        }

        public abstract bool ActivateWindow(int childIndexTab=0);
    }
}
