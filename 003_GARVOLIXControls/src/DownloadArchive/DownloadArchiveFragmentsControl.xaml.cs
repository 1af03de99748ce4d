using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;

namespace GARVOLIX.Controls.DownloadArchive
{
    /// <summary>
    /// Контрол фрагментов архива
    /// </summary>
    public partial class DownloadArchiveFragmentsControl
    {
        #region Конструкторы

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public DownloadArchiveFragmentsControl()
        {
            // Required to initialize variables
            InitializeComponent();
        }

        #endregion // Конструкторы

        #region Обработчики событий

        /// <summary>
        /// Обработчик события потери фокуса (для таблиц)
        /// </summary>
        private void View_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Commits the value in the active cell editor when the table loses focus, so an
            // unfinished edit reaches the bound data. Senders that are not a TableView are
            // ignored.
            var view = sender as TableView;
            if (view != null)
                view.PostEditor();
        }

        #endregion // Обработчики событий
    }
}
