using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using GARVOLIX.ViewModels.DownloadArchive;
using GARVOLIX.ViewModels.Utilities;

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

        /// <summary>
        /// Обработчик смены выбора в списке фрагментов: переносит выбор в SelectedItems
        /// вьюмодели, которые удаляет команда удаления
        /// </summary>
        private void Fragments_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var vm = DataContext as GridViewModelBase<DownloadArchiveFragment>;
            if (vm == null)
                return;
            foreach (DownloadArchiveFragment fragment in e.RemovedItems)
                vm.SelectedItems.Remove(fragment);
            // A fragment just added is already selected by the view model.
            foreach (DownloadArchiveFragment fragment in e.AddedItems)
                if (!vm.SelectedItems.Contains(fragment))
                    vm.SelectedItems.Add(fragment);
        }

        #endregion // Обработчики событий
    }
}
