using System.Windows;
using System.Windows.Controls;
using GARVOLIX.Controls.DownloadArchive;
using GARVOLIX.Utils;
using GARVOLIX.ViewModels.TabCommandControls;
using GARVOLIX.ViewModels.TabCommandControls.EventArgs;

namespace GARVOLIX.Controls.TabControl.TabCommandControls
{
    /// <summary>
    /// Панель команд вкладки дерева: поиск записей, отмена поиска и экспорт
    /// </summary>
    public partial class TabCommandControl : ITabCommandControl
    {
        #region Конструкторы

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public TabCommandControl()
        {
            InitializeComponent();
            DataContextChanged += TabCommandControl_DataContextChanged;
        }

        #endregion // Конструкторы

        #region Обработчики событий

        /// <summary>
        /// Обработчик изменения свойства DataContext. Переносит подписки на события новой
        /// вьюмодели.
        /// </summary>
        private void TabCommandControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldVm = e.OldValue as ITabCommandControlVm;
            if (oldVm != null)
            {
                oldVm.OnFindRecordStart -= vm_OnFindRecordStart;
                oldVm.OnOpenExportFragments -= vm_OnOpenExportFragments;
            }
            var newVm = e.NewValue as ITabCommandControlVm;
            if (newVm != null)
            {
                newVm.OnFindRecordStart += vm_OnFindRecordStart;
                newVm.OnOpenExportFragments += vm_OnOpenExportFragments;
            }
        }

        /// <summary>
        /// Начало поиска сообщается контроллеру навигации в потоке UI: поиск идет в фоновом потоке
        /// </summary>
        private void vm_OnFindRecordStart(object sender, FindRecordStartEventArgs e)
        {
            var vm = (ITabCommandControlVm)sender;
            if (vm.NavigationController != null)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() => vm.NavigationController.FindStarted(e.Date));
            }
        }

        /// <summary>
        /// Открывает окно экспорта фрагментов над окном контрола
        /// </summary>
        private void vm_OnOpenExportFragments(object sender, OpenExportFragmentEventArgs e)
        {
            var window = new DownloadArchiveWindow
            {
                DataContext = e.DownloadArchiveVm,
                Owner = Window.GetWindow(this) ?? Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            window.ShowDialog();
        }

        #endregion // Обработчики событий

        #region Реализация ITabCommandControl

        /// <summary>
        /// Возвращает текущий контрол
        /// </summary>
        public Control GetControl()
        {
            return this;
        }

        /// <summary>
        /// Свойство, представляющее DataContext контрола
        /// </summary>
        public object DataContextControl
        {
            get
            {
                return DataContext;
            }
            set
            {
                DataContext = value;
            }
        }

        #endregion
    }
}
