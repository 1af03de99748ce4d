using System;
using System.Linq;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.Controls.SystemLog;
using GARVOLIX.ViewModels;
using GARVOLIX.ViewModels.SystemLog.Interfaces;

namespace GARVOLIX.Controls.Helpers
{
    public partial class WindowsOpenHelper
    {
        /// <summary>
        /// Opens the session's system log once (later calls bring it forward) and reloads its
        /// records, as the main window's system log button asks.
        /// </summary>
        public void OpenSessionLog()
        {
            var window = OpenedWindowsList.Instance.GetList<SessionLogWindow>().FirstOrDefault();
            if (window == null)
            {
                var sessionLogVm = IoCServiceViewModels.Instance.Get<ISessionLogVm>();
                window = new SessionLogWindow { DataContext = sessionLogVm };
                // The log view model listens to the server's events until its window closes.
                window.Closed += (s, e) =>
                {
                    var disposable = sessionLogVm as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                };
                OpenNewWindow(window);
            }
            ((ISessionLogVm)window.DataContext).Initialization();
            WindowInfo.ActivateWindow(window);
        }
    }
}
