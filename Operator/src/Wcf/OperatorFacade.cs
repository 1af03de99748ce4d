using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GARVOLIX.Client.SystemMaintenance;
using GARVOLIX.Controls.Helpers;
using GARVOLIX.Controls.Surveillance;
using GARVOLIX.Controls.Surveillance.Helpers;
using GARVOLIX.Controls.Windows;
using GARVOLIX.MarshalObjects.Marshal.SystemMaintenance.Enums;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Helpers;
using GARVOLIX.TaskClient.Tasks.Events;
using GARVOLIX.TaskClient.WcfOperator;
using GARVOLIX.TaskClient.WcfPlayer;
using GARVOLIX.ViewModels;
using GARVOLIX.ViewModels.AlarmWindow;
using GARVOLIX.ViewModels.AppMenuItems;
using GARVOLIX.ViewModels.Surveillance;
using GARVOLIX.ViewModels.Surveillance.Online;

namespace GARVOLIX.Operator.Wcf
{
    /// <summary>
    /// Фасад оператора: the player and the web settings reach the operator's windows through it
    /// (OperatorFacadeContractContract on their side). Hosted per call by WcfStarter; every window
    /// action runs on the operator's UI dispatcher.
    /// </summary>
    public class OperatorFacade : IOperatorFacade
    {
        private const int DeviceArchiveTabIndex = 2;

        public void RunTask(BizTask task)
        {
            TaskDispatcher.Instance.RunTask(task);
        }

        public void RunAsyncTask(BizTask task)
        {
            TaskDispatcher.Instance.RunTaskAsync(task);
        }

        public void OpenSettingsWindow(int indexTab, int childIndexTab)
        {
            // The tab number is the AppSettingTabs value the menus send.
            OnUi(() => WindowsOpenHelper.Instance.Activate((AppSettingTabs)indexTab, childIndexTab));
        }

        public void OpenLocalArchiveWindow(int childIndexTab = 0)
        {
            OnUi(() => OpenPlayerTab(childIndexTab));
        }

        /// <summary>
        /// The device archive is the player's own tab (its third, as the player's starter registers
        /// them); watching and exporting both happen there (its command panel exports from the
        /// device), so either child item opens that tab.
        /// </summary>
        public void OpenDeviceArchiveWindow(int childIndexTab = 0)
        {
            OnUi(() => OpenPlayerTab(DeviceArchiveTabIndex));
        }

        /// <summary>
        /// The "New surveillance" menu item: a new surveillance window for the logged-in user,
        /// opened by the main window (OnAddSurveillance) once added to the window state. It has no
        /// saved bounds, so only its state (maximized) is applied, on the primary monitor.
        /// </summary>
        public void OpenNewSurvWindow()
        {
            OnUi(() =>
            {
                var surveillanceVm = IoCServiceViewModels.Instance.Get<ISurveillanceOnlineVm>();
                surveillanceVm.InitializeUser();
                SurveillanceWindowState.Instance.Add(surveillanceVm, new clWindowProperties
                {
                    WindowType = WindowType.SurveillanceWindow,
                    WindowState = (int)WindowState.Maximized
                });
            });
        }

        /// <summary>
        /// The application menu's alarms item: the alarm window is shown (the main window, which
        /// owns it, is restored with it).
        /// </summary>
        public void OpenAlarmWindow(int monitorNumber)
        {
            OnUi(() => IoCServiceViewModels.Instance.Get<IAlarmWindowVm>().InitWindow(false));
        }

        public void OpenMonitoringWindow(bool isOpenExportTab)
        {
            OnUi(() =>
            {
                var window = OpenedWindowsList.Instance.GetList<MonitoringWindow>().FirstOrDefault();
                if (window == null)
                {
                    window = new MonitoringWindow();
                    WindowsOpenHelper.Instance.OpenNewWindow(window);
                }
                if (isOpenExportTab)
                {
                    window.SetVisibleExportTab();
                }
                WindowInfo.ActivateWindow(window);
            });
        }

        /// <summary>
        /// The operator's opened windows list (its own windows, the player's and the web
        /// settings'), by the numbers ActivateWindow takes back.
        /// </summary>
        public List<MenuWindowInfo> GetOpenedWindows()
        {
            List<MenuWindowInfo> result = null;
            OnUi(() =>
            {
                result = OpenedWindowsList.Instance.OpenedWindows
                    .Select(w => new MenuWindowInfo(w.Number, w.Title, w.CanOperateWindow, w.WindowType))
                    .ToList();
            });
            return result;
        }

        public void ActivateWindow(int number)
        {
            OnUi(() =>
            {
                var windowInfo = OpenedWindowsList.Instance.Get(number);
                if (windowInfo != null)
                {
                    windowInfo.Activate();
                }
            });
        }

        private static void OpenPlayerTab(int childIndexTab)
        {
            // The archive windows live in the player process: started when it isn't running,
            // else brought forward on the asked child tab.
            WindowsOpenHelper.Instance.OpenPlayer(true, null, false, childIndexTab);
        }

        private static void OnUi(Action action)
        {
            Application.Current.Dispatcher.Invoke(action);
        }
    }
}
