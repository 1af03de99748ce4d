namespace GARVOLIX.Controls.Surveillance.Helpers
{
    /// <summary>
    /// Open-window entry for the archive player's window (another process). The player's menu
    /// knows it by the window type "PlayerWindow".
    /// </summary>
    public class WindowPlayerInfo : WindowInSeparateProcessInfo<WindowPlayerHelper>
    {
        /// <summary>
        /// The helper finds the window and removes list entries by this string.
        /// </summary>
        public static readonly string PlayerTitle = GARVOLIX.Controls.Resources.UiCoreResource.LocalArchiveWindowTitle;

        public override string WindowType
        {
            get { return "PlayerWindow"; }
        }

        public WindowPlayerInfo(int number) : base(number)
        {
            WindowTitle = PlayerTitle;
        }

        protected override WindowPlayerHelper GetHelper()
        {
            return WindowPlayerHelper.Instance;
        }
    }
}
