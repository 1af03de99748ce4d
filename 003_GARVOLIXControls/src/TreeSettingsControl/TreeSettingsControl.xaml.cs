using System.Windows;
using System.Windows.Controls;
using GARVOLIX.Controls.TreeSettingsDialog;
using GARVOLIX.ViewModels.TreeSettingsControl;
using GARVOLIX.ViewModels.TreeSettingsControl.EventArgs;

namespace GARVOLIX.Controls.TreeSettingsControl
{
    /// <summary>
    /// Контрол настроек дерева: кнопка, по которой вьюмодель просит открыть диалог настроек
    /// </summary>
    public partial class TreeSettingsControl : ITreeSettingsControl
    {
        #region Конструкторы

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public TreeSettingsControl()
        {
            InitializeComponent();
            DataContextChanged += TreeSettingsControl_DataContextChanged;
        }

        #endregion // Конструкторы

        #region Обработчики событий

        /// <summary>
        /// Обработчик изменения свойства DataContext. Переносит подписку на OnOpen на новую
        /// вьюмодель.
        /// </summary>
        private void TreeSettingsControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldVm = e.OldValue as ITreeSettingsControlVm;
            if (oldVm != null)
            {
                oldVm.OnOpen -= vm_OnOpen;
            }
            var newVm = e.NewValue as ITreeSettingsControlVm;
            if (newVm != null)
            {
                newVm.OnOpen += vm_OnOpen;
            }
        }

        /// <summary>
        /// Обработчик события OnOpen вьюмодели: открывает диалог настроек дерева над окном
        /// контрола
        /// </summary>
        private void vm_OnOpen(object sender, OpenSettigsListWindowEventArgs e)
        {
            e.WindowVm.Initialization();
            var window = new TreeSettingsDialogWindow
            {
                DataContext = e.WindowVm,
                Owner = Window.GetWindow(this) ?? Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            window.ShowDialog();
        }

        #endregion // Обработчики событий

        #region Реализация ITreeSettingsControl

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
