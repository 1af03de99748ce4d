/*
 * Shows a modal message dialog built on DevExpress's DXDialog. The constructor is private, so
 * callers go through Show, which sets Message, makes the application's main window the owner, and
 * blocks in ShowDialog until the dialog closes.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;

namespace GARVOLIX.Controls.MessageBox
{
    /// <summary>
    /// Interaction logic for MessageBoxWindow.xaml
    /// </summary>
    public partial class MessageBoxWindow : DXDialog
    {
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(MessageBoxWindow),
            new PropertyMetadata(string.Empty));

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        private MessageBoxWindow()
        {
            InitializeComponent();
        }

        public static void Show(string message)
        {
            var wind = new MessageBoxWindow { Owner = Application.Current.MainWindow, Message = message };
            wind.ShowDialog();
        }
    }
}
