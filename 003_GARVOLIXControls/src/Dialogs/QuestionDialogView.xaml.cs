/*
 * Shows a question dialog with up to three buttons whose texts come from the caller; a blank
 * middle or cancel text hides that button. OK closes with DialogResult true and Cancel with false.
 */
using System.Windows;
using GARVOLIX.Controls.WindowBase;

namespace GARVOLIX.Controls.Dialogs
{
    public partial class QuestionDialogView
    {
        public QuestionDialogView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Chains to the parameterless constructor so the XAML elements exist before their texts
        /// are set.
        /// </summary>
        public QuestionDialogView(string text, string title, string confirmBtnText, string cancelBtnText , string middleStateBtnText):this()
        {
            QuestTextBlock.Text = text;
            Title = title;
            OkButton.Content = confirmBtnText;
            CancelButton.Content = cancelBtnText;
            MiddleStateButton.Content = middleStateBtnText;
            // Empty or whitespace-only text hides a button. The OK text is never checked, so that
            // button always stays visible.
            if (string.IsNullOrWhiteSpace(middleStateBtnText))
            {
                MiddleStateButton.Visibility = Visibility.Collapsed;
            }
            if (string.IsNullOrWhiteSpace(cancelBtnText))
            {
                CancelButton.Visibility = Visibility.Collapsed;
            }
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
