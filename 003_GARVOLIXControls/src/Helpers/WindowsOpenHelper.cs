using System;
using System.Linq;
using System.Windows;
using GARVOLIX.Client.Device;
using GARVOLIX.Controls.Surveillance.Helpers;

namespace GARVOLIX.Controls.Helpers
{
    /// <summary>
    /// Opens the operator's additional windows and the windows of its separate processes (archive
    /// player, web settings), and shows, hides or closes them together with the main window.
    /// </summary>
    public partial class WindowsOpenHelper
    {
        public static readonly WindowsOpenHelper Instance = new WindowsOpenHelper();

        protected WindowsOpenHelper()
        {
        }

        /// <summary>
        /// Lists the window in the opened windows (it leaves the list when it closes) and shows it.
        /// </summary>
        public void OpenNewWindow(Window window)
        {
            OpenedWindowsList.Instance.Add(window);
            window.Closed += Window_Closed;
            window.Show();
        }

        private static void Window_Closed(object sender, EventArgs e)
        {
            var window = (Window)sender;
            window.Closed -= Window_Closed;
            OpenedWindowsList.Instance.Remove(window);
        }

        /// <summary>
        /// Starts the archive player, or brings the running one forward with the channel.
        /// </summary>
        public void OpenPlayer(bool isRun, clChannel channel, bool startMinimized, int childIndexTab = 0)
        {
            WindowPlayerHelper.Instance.StartProccess(isRun, channel, startMinimized, childIndexTab);
        }

        /// <summary>
        /// Starts the web settings for the device, or sends the device to the running one.
        /// </summary>
        public void OpenWebSettingsWindow(clDevice device)
        {
            WindowWebSettingsHelper.Instance.StartProccess(true, device);
        }

        /// <summary>
        /// Minimizes the windows of the separate processes.
        /// </summary>
        public void MinimizeWindow()
        {
            WindowPlayerHelper.Instance.MinimizePlayer();
            WindowWebSettingsHelper.Instance.MinimizeWindow();
        }

        /// <summary>
        /// Shows or hides the operator's own windows other than the main window.
        /// </summary>
        public void SetAdditionalWindows(Visibility visibility)
        {
            foreach (var window in AdditionalWindows())
            {
                window.Visibility = visibility;
            }
        }

        /// <summary>
        /// Closes the operator's own windows other than the main window; with
        /// closeSeparateProcesses the player and the web settings are ended too.
        /// </summary>
        public void CloseAdditionalWindows(bool closeSeparateProcesses)
        {
            foreach (var window in AdditionalWindows())
            {
                window.Close();
            }
            if (closeSeparateProcesses)
            {
                WindowPlayerHelper.Instance.KillProccess();
                WindowWebSettingsHelper.Instance.KillProccess();
            }
        }

        private static Window[] AdditionalWindows()
        {
            var mainWindow = Application.Current.MainWindow;
            return OpenedWindowsList.Instance.GetList<Window>().Where(w => w != mainWindow).ToArray();
        }
    }
}
