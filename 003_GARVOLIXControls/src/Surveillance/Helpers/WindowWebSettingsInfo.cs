/*
 * Window-list entry for the web settings program, bound to the shared WindowWebSettingsHelper and
 * titled with the same resource string that the helper uses to find the window; it can be operated
 * only when UserSecurityOperationsHelper reports settings as available.
 */
using GARVOLIX.ViewModels.Helpers;

namespace GARVOLIX.Controls.Surveillance.Helpers
{
    public class WindowWebSettingsInfo : WindowInSeparateProcessInfo<WindowWebSettingsHelper>
    {
        public static readonly string WebSettingsTitle = GARVOLIX.Controls.Resources.UiCoreResource.WebSettingsWindowTitle;

        public override bool CanOperateWindow
        {
            get { return UserSecurityOperationsHelper.IsSettingsAvailable; }
        }

        public override string WindowType
        {
            get { return "WebSettingsWindow"; }
        }

        public WindowWebSettingsInfo(int number) : base(number)
        {
            WindowTitle = WebSettingsTitle;
        }

        protected override WindowWebSettingsHelper GetHelper()
        {
            return WindowWebSettingsHelper.Instance;
        }
    }
}
