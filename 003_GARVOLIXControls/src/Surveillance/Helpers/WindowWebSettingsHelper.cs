/*
 * Launches and drives the separate web settings program through one shared instance. StartProccess
 * starts the executable when asked to run and no process is stored. Otherwise it looks up the
 * window, activates it through the WCF facade and sends it the device. After a launch, a
 * thread-pool worker waits for the program, stores the process, registers the window and retries
 * sending the device. RunComand remembers the last device sent so the same device is not sent
 * twice, and the exit handler clears it along with the stored process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GARVOLIX.Client.Device;
using GARVOLIX.TaskClient.Core.Wcf;
using GARVOLIX.TaskClient.WcfWebSettings;

namespace GARVOLIX.Controls.Surveillance.Helpers
{
    public delegate void TellMeLaterHandler();

    public class WindowWebSettingsHelper : WindowInSeparateProcessHelper
    {
        private clDevice _lastDevice;

        public static readonly WindowWebSettingsHelper Instance = new WindowWebSettingsHelper();

        protected WindowWebSettingsHelper()
        {
            // The executable path is fixed from the current directory when the singleton is built,
            // so a later change of working directory does not move it.
            _pathToProccess = Path.Combine(Directory.GetCurrentDirectory(), "GARVOLIX.WebSettings.exe");
        }

        public void StartProccess(bool? isRun, clDevice device)
        {
            StartProccessInternal(isRun, device);
        }

        private void StartProccessInternal(bool? isRun, clDevice device)
        {
            // A null or false isRun, or a process already stored, takes the activate-and-send path
            // instead of a launch.
            if (isRun.HasValue && isRun.Value && _process == null)
            {
                RunProcessWebSettings(device);
            }
            else
            {
                if (_hWnd == IntPtr.Zero)
                {
                    _hWnd = WindowAPIHelper.FindWindowHandler(WindowWebSettingsInfo.WebSettingsTitle, null);
                }

                ActivateWindow();
                RunComand(device);
            }
        }

        private void RunComand(clDevice device)
        {
            // Sends only a device that is non-null and not Equal to the last one sent; if Ping
            // fails, _lastDevice stays unchanged, so the next call tries again.
            if (device != null && !device.Equals(_lastDevice))
            {
                IWebSettingsFacade facade = WebSettingsManager.GetWebSettingsFacade();
                if (facade.Ping())
                {
                    facade.OpenDevice(device.CreateMarshal());
                    _lastDevice = device;
                }
            }
        }

        private void RunProcessWebSettings(clDevice device)
        {
            ProcessStartInfo processStartInfo = new ProcessStartInfo(_pathToProccess);            
            processStartInfo.UseShellExecute = true;
            processStartInfo.WindowStyle = ProcessWindowStyle.Normal;
            var id = Process.GetCurrentProcess().Id;
            // The program receives this process's id as its only argument.
            processStartInfo.Arguments = id.ToString();            
            int tries = 0;
            ThreadPool.QueueUserWorkItem(arg =>
                                             {
                                                 Process process;
                                                 try
                                                 {
                                                     process = Process.Start(processStartInfo);
                                                     if (process == null)
                                                     {
                                                         return;
                                                     }
                                                     process.EnableRaisingEvents = true;
                                                 }
                                                 catch (Exception)
                                                 {
                                                     return;
                                                 }
                                                 try
                                                 {
                                                     // WaitForInputIdle throws InvalidOperationException,
                                                     // for example when the program has no message loop;
                                                     // the launch carries on without waiting.
                                                     process.WaitForInputIdle();
                                                 }
                                                 catch (InvalidOperationException)
                                                 {
                                                 }
                                                 process.Exited += Window_ProcessOnExited;
                                                 _process = process;

                                                 OpenedWindowsList.Instance.AddWebsettingsWindow();

                                                 // Makes up to 20 attempts to send the device,
                                                 // sleeping 100 ms after each exception, so it waits
                                                 // about 2 seconds at most; a call that returns
                                                 // normally, even when Ping is false, ends the loop.
                                                 while (tries < 20)
                                                 {
                                                     tries++;
                                                     try
                                                     {
                                                         RunComand(device);
                                                     }
                                                     catch (Exception e)
                                                     {
                                                         Thread.Sleep(100);
                                                         continue;
                                                     }         
                                                     break;
                                                 }
                                             });
        }

        public override void MinimizeWindow()
        {
            if (_hWnd == IntPtr.Zero)
            {
                _hWnd = WindowAPIHelper.FindWindowHandler(WindowWebSettingsInfo.WebSettingsTitle, null);
            }
            WindowAPIHelper.ShowWindowAsync(_hWnd, WindowAPIHelper.SW_MINIMIZE);
            // Minimizes and then hides the window, each request posted without waiting for the
            // other process.
            WindowAPIHelper.ShowWindowAsync(_hWnd, WindowAPIHelper.SW_HIDE);
        }

        public override void RestoreWindow()
        {
            if (_hWnd == IntPtr.Zero)
            {
                _hWnd = WindowAPIHelper.FindWindowHandler(WindowWebSettingsInfo.WebSettingsTitle, null);
            }
            WindowAPIHelper.ShowWindowAsync(_hWnd, 9);
        }

        protected override void Window_ProcessOnExited(object sender, EventArgs eventArgs)
        {
            base.Window_ProcessOnExited(sender, eventArgs);
            // Forgets the last device so that a relaunched program is sent the device again, and
            // drops the window from the opened-windows list.
            _lastDevice = null;
            OpenedWindowsList.Instance.RemoveByTitle(WindowWebSettingsInfo.WebSettingsTitle);
        }

        public override bool ActivateWindow(int childIndexTab=0)
        {
            IWebSettingsFacade facade = WebSettingsManager.GetWebSettingsFacade();
            // Returns false when the program does not answer Ping, which makes
            // WindowInSeparateProcessInfo.Activate fall back to finding the window by title;
            // childIndexTab is not passed on.
            return facade.Ping() && facade.ActivateWindow(0);
        }
    }
}
