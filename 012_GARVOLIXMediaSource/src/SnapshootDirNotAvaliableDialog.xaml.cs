/*
 * A dialog that closes itself three seconds after loading, or at once when its button is clicked.
 * The timer starts on Loaded, and Elapsed fires on a thread-pool thread. The handler therefore
 * stops the timer and runs Close through the application dispatcher.
 */
using System;
using System.Windows;

namespace GARVOLIX.MediaSource {
    /// <summary>
    /// Логика взаимодействия для SnapshootDirNotAvaliableDialog.xaml
    /// </summary>
    public partial class SnapshootDirNotAvaliableDialog {
        private readonly System.Timers.Timer timer = new System.Timers.Timer(3000);

        public SnapshootDirNotAvaliableDialog() {
            InitializeComponent();
            timer.Interval = 3000;
            timer.Elapsed += timer_Elapsed;
        }

        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
            timer.Stop();
            Application.Current.Dispatcher.Invoke(new Action(Close));
        }

        private void SnapshootDirNotAvaliableDialog_OnLoaded(object sender, RoutedEventArgs e) {
            timer.Start();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e) {
            timer.Stop();
            Close();
        }
    }
}
