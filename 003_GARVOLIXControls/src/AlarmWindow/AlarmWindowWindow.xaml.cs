using System.ComponentModel;
using System.Windows;
using GARVOLIX.Controls.WindowBase;
using GARVOLIX.ViewModels.AlarmWindow;

namespace GARVOLIX.Controls.AlarmWindow
{
    /// <summary>
    /// The alarm window of an IAlarmWindowVm: the alarms' channels in its alarm grid. Its view model
    /// shows, minimizes and hides it as the alarm window settings decide; closing it only hides it,
    /// so the next alarm or the menu's alarms item shows the same window again.
    /// </summary>
    public partial class AlarmWindowWindow : GarvolixWindow
    {
        public AlarmWindowWindow()
        {
            InitializeComponent();
        }

        private void AlarmWindowWindow_OnClosing(object sender, CancelEventArgs e)
        {
            var alarmWindowVm = DataContext as IAlarmWindowVm;
            if (alarmWindowVm == null)
                return;
            e.Cancel = true;
            alarmWindowVm.IsShow = false;
            alarmWindowVm.Visibility = Visibility.Collapsed;
        }
    }
}
