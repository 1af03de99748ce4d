using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GARVOLIX.Controls.WindowBase;
using GARVOLIX.Controls.Windows;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.Task.Core.Tasks.Events;
using GARVOLIX.TaskClient.Helpers;
using GARVOLIX.TaskClient.Tasks.Events;
using GARVOLIX.TaskClient.WcfOperator;
using GARVOLIX.TaskClient.WcfPlayer;
using GARVOLIX.ViewModels;
using GARVOLIX.ViewModels.AlarmWindow;
using GARVOLIX.ViewModels.Surveillance;

namespace GARVOLIX.Operator.Wcf
{
    /// <summary>
    /// Фасад оператора: the player and the web settings reach the operator's windows through it
    /// (OperatorFacadeContractContract on their side). Hosted per call by WcfStarter; every window
    /// action runs on the operator's UI dispatcher.
    /// </summary>
    public class OperatorFacade : IOperatorFacade
    {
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
            OnUi(() =>
            {
                var window = ShowWindow<SettingsWindow>();
                window.Activate();
            });
        }

        public void OpenLocalArchiveWindow(int childIndexTab = 0)
        {
            OnUi(() => OpenPlayerTab(childIndexTab));
        }

        public void OpenDeviceArchiveWindow(int childIndexTab = 0)
        {
            OnUi(() => OpenPlayerTab(childIndexTab));
        }

        public void OpenNewSurvWindow()
        {
            OnUi(() =>
            {
                var mainWindow = Application.Current.MainWindow;
                mainWindow.Show();
                mainWindow.Activate();
            });
        }

        public void OpenAlarmWindow(int monitorNumber)
        {
            OnUi(() => IoCServiceViewModels.Instance.Get<IMainWindowViewModel>().ActivateWindowOnEvent());
        }

        public void OpenMonitoringWindow(bool isOpenExportTab)
        {
            OnUi(() =>
            {
                var window = ShowWindow<MonitoringWindow>();
                if (isOpenExportTab)
                {
                    window.SetVisibleExportTab();
                }
                window.Activate();
            });
        }

        public List<MenuWindowInfo> GetOpenedWindows()
        {
            List<MenuWindowInfo> result = null;
            OnUi(() =>
            {
                // The number is the window's place in the application's window list; ActivateWindow
                // takes it back.
                var windows = Application.Current.Windows.Cast<Window>().ToList();
                result = windows
                    .Select((w, i) => new MenuWindowInfo(i, w.Title, !(w is GarvolixWindowBase) || ((GarvolixWindowBase)w).CanOperateWindow, w.GetType().Name))
                    .Where(w => w.Number != windows.IndexOf(Application.Current.MainWindow))
                    .ToList();
            });
            return result;
        }

        public void ActivateWindow(int number)
        {
            OnUi(() =>
            {
                var windows = Application.Current.Windows;
                if (number < 0 || number >= windows.Count) return;
                var window = windows[number];
                if (window.WindowState == WindowState.Minimized)
                {
                    window.WindowState = WindowState.Normal;
                }
                window.Activate();
            });
        }

        private static void OpenPlayerTab(int childIndexTab)
        {
            // The archive windows live in the player process: it comes forward and switches to
            // the asked child tab (PlayerService.ActivateWindow).
            PlayerManager.GetPlayerFacade().ActivateWindow(childIndexTab);
        }

        private static T ShowWindow<T>() where T : Window, new()
        {
            var window = Application.Current.Windows.OfType<T>().FirstOrDefault() ?? new T();
            window.Show();
            return window;
        }

        private static void OnUi(Action action)
        {
            Application.Current.Dispatcher.Invoke(action);
        }
    }
}
