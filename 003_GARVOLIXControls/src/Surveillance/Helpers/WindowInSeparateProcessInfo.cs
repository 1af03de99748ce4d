/*
 * Window-list entry for a window owned by another process, titled by the WindowTitle that the
 * subclass sets.
 */
using GARVOLIX.Client;

namespace GARVOLIX.Controls.Surveillance.Helpers
{
    public abstract class WindowInSeparateProcessInfo<THelper> : WindowInfo where THelper : WindowInSeparateProcessHelper
    {
        private System.IntPtr _hWnd = System.IntPtr.Zero;

        protected string WindowTitle;

        protected abstract THelper GetHelper();

        public override string Title { get { return WindowTitle; } }

        protected WindowInSeparateProcessInfo(int number)
            : base(null, number) { }

        public override void Activate()
        {
            var helper = GetHelper();
            // Asks the helper first. Only when that fails is the window found by its title; the
            // handle is cached for later calls, shown with two show modes in turn and brought to
            // the front.
            if (!helper.ActivateWindow())
            {
                if (_hWnd == System.IntPtr.Zero)
                {
                    _hWnd = new System.IntPtr(WindowAPIHelper.FindWindow(null, Title));                  
                }
                WindowAPIHelper.ShowWindow(_hWnd, 1);
                WindowAPIHelper.ShowWindow(_hWnd, 9);
                WindowAPIHelper.BringWindowToFront(_hWnd);
            }
        }
    }
}
