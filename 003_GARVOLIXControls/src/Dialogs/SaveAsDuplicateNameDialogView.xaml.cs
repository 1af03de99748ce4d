/*
 * Tells the user that a layout with the given name already exists and offers three outcomes. OK
 * returns true, while Cancel and Back both return false and are told apart by IsBackButtonPressed.
 */
using System.Windows;
using GARVOLIX.Controls.Resources;
using Window = System.Windows.Window;

namespace GARVOLIX.Controls.Dialogs
{
    /// <summary>
    /// Логика взаимодействия для SaveAsDuplicateNameDialogView.xaml
    /// </summary>
    public partial class SaveAsDuplicateNameDialogView
    {
        /// <summary>
        /// Callers read this after the dialog closes. It matters only when DialogResult is false,
        /// where it separates Back from Cancel.
        /// </summary>
        public bool IsBackButtonPressed { get; set; }
        public SaveAsDuplicateNameDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the given window as the dialog's owner and fills the resource format string with
        /// the duplicate name.
        /// </summary>
        public SaveAsDuplicateNameDialogView(string name, Window owner)
        {
            InitializeComponent();
            Owner = owner;

            MesageTextBlock.Text = string.Format(UiCoreResource.SchedulesListControl_LayoutAlreadyExists, name);
        }


        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            // Cleared explicitly so the flag always reflects Cancel, even if it was set before.
            IsBackButtonPressed = false;  
            Close();
        }

        private void BackButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Back gives the same DialogResult as Cancel, so only the flag set next tells the two
            // apart.
            DialogResult = false;
            IsBackButtonPressed = true;
            Close();

        }
    }
}
