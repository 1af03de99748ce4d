using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GARVOLIX.Client.Device;
using GARVOLIX.Client.Helper;
using GARVOLIX.TaskClient.Core;
using GARVOLIX.TaskClient.WcfPlayer;
using GARVOLIX.Utils.Logger;

namespace GARVOLIX.Controls.Surveillance.Helpers
{
    /// <summary>
    /// Singleton that starts the archive player process (GARVOLIX.Player.exe beside the operator),
    /// or brings the running one forward and hands it the channel to show over WCF.
    /// </summary>
    public class WindowPlayerHelper : WindowInSeparateProcessHelper
    {
        public static readonly WindowPlayerHelper Instance = new WindowPlayerHelper();

        /// <summary>
        /// Raised when the player process has started or ended (the opened windows list changed).
        /// </summary>
        public event EventHandler OnChangedState;

        /// <summary>
        /// Raised when the player process has ended.
        /// </summary>
        public event EventHandler OnClosed;

        protected WindowPlayerHelper()
        {
            _pathToProccess = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GARVOLIX.Player.exe");
        }

        /// <summary>
        /// A new process starts only when isRun is true and none is tracked; otherwise the running
        /// player comes forward and gets the channel as its filter.
        /// </summary>
        public void StartProccess(bool? isRun, clChannel channel, bool startMinimized, int childIndexTab = 0)
        {
            if (isRun.HasValue && isRun.Value && _process == null)
            {
                RunProcessPlayer(channel, startMinimized, childIndexTab);
            }
            else
            {
                if (_hWnd == IntPtr.Zero)
                {
                    _hWnd = WindowAPIHelper.FindWindowHandler(WindowPlayerInfo.PlayerTitle, null);
                }
                if (!ActivateWindow(childIndexTab))
                {
                    RestoreWindow();
                }
                SetFilter(channel);
            }
        }

        private static void SetFilter(clChannel channel)
        {
            if (channel == null)
            {
                return;
            }
            IPlayerFacade facade = PlayerManager.GetPlayerFacade();
            if (facade.Ping())
            {
                facade.SetFilterChannels(new System.Collections.Generic.List<Guid> { channel.Guid });
            }
        }

        private void RunProcessPlayer(clChannel channel, bool startMinimized, int childIndexTab)
        {
            var arguments = new AppArguments();
            // The player follows this process and closes when it is gone.
            arguments.Add(PlayerArguments.PrimaryProcessId, Process.GetCurrentProcess().Id);
            arguments.Add(PlayerArguments.UserName, CurrentUserHelper.GetCurrentLogin());
            if (channel != null)
            {
                arguments.Add(PlayerArguments.Channels, channel.Guid.ToString("D"));
            }
            if (startMinimized)
            {
                arguments.Add(PlayerArguments.StartUp, null);
            }
            arguments.Add(PlayerArguments.CollaborationTabIndex, childIndexTab);

            var processStartInfo = new ProcessStartInfo(_pathToProccess)
            {
                UseShellExecute = true,
                WindowStyle = startMinimized ? ProcessWindowStyle.Minimized : ProcessWindowStyle.Normal,
                Arguments = arguments.ToString()
            };
            // Start and WaitForInputIdle run on a pool thread so the UI thread is not blocked.
            ThreadPool.QueueUserWorkItem(arg =>
            {
                Process process;
                try
                {
                    process = Process.Start(processStartInfo);
                }
                catch (Exception e)
                {
                    // A missing or failing player must not end the operator (this runs on a pool
                    // thread).
                    Logger.Error(e.Message);
                    return;
                }
                process.EnableRaisingEvents = true;
                process.Exited += Window_ProcessOnExited;
                _process = process;
                try
                {
                    process.WaitForInputIdle();
                }
                catch (InvalidOperationException)
                {
                }

                OpenedWindowsList.Instance.AddPlayerWindow();
                RaiseChangedState();
            });
        }

        public void MinimizePlayer()
        {
            if (_process != null)
            {
                MinimizeWindow();
            }
        }

        public override void MinimizeWindow()
        {
            if (_hWnd == IntPtr.Zero)
            {
                _hWnd = WindowAPIHelper.FindWindowHandler(WindowPlayerInfo.PlayerTitle, null);
            }
            WindowAPIHelper.ShowWindowAsync(_hWnd, WindowAPIHelper.SW_MINIMIZE);
        }

        public override void RestoreWindow()
        {
            if (_hWnd == IntPtr.Zero)
            {
                _hWnd = WindowAPIHelper.FindWindowHandler(WindowPlayerInfo.PlayerTitle, null);
            }
            WindowAPIHelper.ShowWindowAsync(_hWnd, WindowAPIHelper.SW_RESTORE);
        }

        protected override void Window_ProcessOnExited(object sender, EventArgs eventArgs)
        {
            var wasRunning = _process != null;
            base.Window_ProcessOnExited(sender, eventArgs);
            if (!wasRunning)
            {
                return;
            }
            OpenedWindowsList.Instance.RemoveByTitle(WindowPlayerInfo.PlayerTitle);
            RaiseChangedState();
            var handler = OnClosed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// False if the player does not answer, which lets WindowInSeparateProcessInfo fall back to
        /// Win32 activation.
        /// </summary>
        public override bool ActivateWindow(int childIndexTab = 0)
        {
            if (_process == null)
            {
                return false;
            }
            IPlayerFacade facade = PlayerManager.GetPlayerFacade();
            return facade.Ping() && facade.ActivateWindow(childIndexTab);
        }

        private void RaiseChangedState()
        {
            var handler = OnChangedState;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
